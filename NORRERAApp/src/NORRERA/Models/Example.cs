/*
 * Plain settable data record: id, title, description, image resource, category and post-date
 * string.
 */
namespace NORRERA.Models {
	public class Example {
		
		public int Id { get; set; }
		public string Title { get; set; }

		public string Description { get; set; }

		public string ImageResource { get; set; }

		public string Category { get; set; }

		public string DatePost { get; set;}

		public Example()
		{
		}
	}
}
