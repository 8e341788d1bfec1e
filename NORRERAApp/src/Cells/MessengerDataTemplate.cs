/*
 * Picks a cell type per chat message: items whose Propio flag is true get BubbleUserCell, and all
 * others get BubbleSenderCell.
 */
using NORRERA.App.Models;
using Xamarin.Forms;

namespace NORRERA.App.Cells
{
    public class MessengerDataTemplate : DataTemplateSelector
    {
        readonly DataTemplate bubbleSenderTemplate;
        readonly DataTemplate bubbleUserTemplate;

        /// <summary>
        /// Both templates are built once here and handed back for every item rather than created
        /// per row.
        /// </summary>
        public MessengerDataTemplate()
        {
            bubbleUserTemplate = new DataTemplate(typeof(BubbleUserCell));
            bubbleSenderTemplate = new DataTemplate(typeof(BubbleSenderCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var message = item as Message;
            if (message.Propio)
                return bubbleUserTemplate;
            else
                return bubbleSenderTemplate;
        }
    }
}
