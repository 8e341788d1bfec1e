/*
 * Builds a student dashboard of tappable tiles, one for each service in Model, and each tile opens
 * its matching detail page. Preload points Model at the list in MainPage.STD. InitializePhoneUI,
 * which tablets also use, then rewrites each service's NumericId, Name and Icon from its IdOption
 * string and picks one of five LayoutforN builders by the list's count. Each builder stretches a
 * background image over the page, gets each tile from AppConfig.createContainer and places the
 * tiles with RelativeLayout constraints chained from the first tile. It also wires a tap
 * recognizer on each tile to one of five navigation handlers by NumericId. On Android, OnAppearing
 * also reapplies the custom tab icons.
 */
using System;
using Xamarin.Forms;
using Garledor.UI.Pages;
using System.Collections.Generic;
using NORRERA.App.Models;
using NORRERA.App.Pages;
using NORRERA.Config;
namespace NORRERA.App.Pages
{
	/// <summary>
	/// Tiles appear in list order. The first service takes the top tile, which is full width when
	/// the count is odd (1, 3, 5) and half width when it is even (2, 4).
	/// </summary>
	public class DashboardStudentPage : BasePage
	{
        /// <summary>
        /// After Preload this is the same list object as MainPage.STD, not a copy.
        /// InitializePhoneUI sets properties on each Service through the foreach variable, which
        /// compiles only for a reference type, so those edits also show in MainPage.STD's entries.
        /// </summary>
        public List<Service> Model;
		/// <summary>
		/// Reads Model, so Model must already be assigned, which Preload does; a null list throws
		/// at the foreach. The steps run in a fixed order: toolbar, then service mapping, then
		/// layout. The layout step depends on the NumericId values the mapping loop has just
		/// written.
		/// </summary>
		protected override void InitializePhoneUI()
		{
            // Sets the page's icon image file.
            Icon = "ic_espacioest_gris.png";
            // Adds a toolbar button whose action pushes a new SettingsPage onto this page's
            // navigation stack. It uses ToolbarItemOrder.Default and priority 0.
            ToolbarItems.Add(new ToolbarItem("Configuración", "ic_configuracion.png", () => {
				Navigation.PushAsync(new SettingsPage());
			}, ToolbarItemOrder.Default, 0));

            // Maps each service's IdOption to a fixed NumericId from 1 to 5, a localized Name and
            // an icon file. Comparisons are exact, case-sensitive string matches. A service whose
            // IdOption matches none keeps the NumericId, Name and Icon it arrived with, and two
            // services with the same IdOption get identical values.
            foreach (Service service in Model)
            {
                if (service.IdOption == "muro")
                {
                    // NumericId is what every LayoutforN builder tests to choose the tap handler:
                    // 1 pushes PortalWebPage, 2 AttendancePage, 3 GradesReportPage, 4
                    // FollowUpMeetingsPage and 5 BehaviorCodePage.
                    service.NumericId = 1;
                    service.Name = AppResources.T_BoxPlanet;
                    service.Icon = "ic_menu_tboxplanet.png";
                }
                if (service.IdOption == "asistencia")
                {
                    service.NumericId = 2;
                    service.Name = AppResources.Attendance;
                    service.Icon = "ic_menu_asistencia.png";
                   
                }
                if (service.IdOption == "calificaciones")
                {
                    service.NumericId = 3;
                    service.Name = AppResources.Grades;
                    service.Icon = "ic_menu_calificaciones.png";
                }
                if (service.IdOption == "seguimientos")
                {
                    service.NumericId = 4;
                    // The name is two resource strings joined by a newline, so it carries a line
                    // break wherever the tile shows it; the codes entry below does the same.
                    service.Name = AppResources.FollowUpM + "\n" + AppResources.pMeetings;
                    service.Icon = "ic_menu_reunionesdes.png";
                }
                if (service.IdOption == "codigos")
                {
                    service.NumericId = 5;
                    service.Name = AppResources.CodesOf + "\n" + AppResources.OfConduct;
                    service.Icon = "ic_menu_codigosdec.png";
                }
                
            }

            // Chooses the builder by count. Each builder indexes _model[0] up to _model[Count-1]
            // directly, so matching on the exact count keeps every index in range. Counts of 0 or
            // above 5 fall to default and leave Content as it was; for example, six services
            // produce no tiles from this method.
            switch (Model.Count)
			{
				case 1:
                    Content = LayoutforOne(Model);
					break;
				case 2:
					Content = LayoutforTwo(Model);
					break;
				case 3:
					Content = LayoutforThree(Model);
					break;
				case 4:
					Content = LayoutforFour(Model);
					break;
				case 5:
					Content = LayoutforFive(Model);
					break;
				default:
					break;
			}

		}

		/// <summary>
		/// Tablets get the same tile layout as phones. Every constraint is a fraction of the parent
		/// size, so the grid scales with the screen.
		/// </summary>
		protected override void InitializeTabletUI()
		{
			InitializePhoneUI();
		}

		/// <summary>
		/// Returns the localized Studentspace resource string, read each time the property is
		/// accessed.
		/// </summary>
		protected override string ScreenName
		{
			get
			{
				return AppResources.Studentspace;
			}
		}

        /// <summary>
        /// Five services: one full-width tile on top, then two rows of two half-width tiles. With a
        /// 400×800 parent, tile 1 sits at (30,20) and is 340×240. Tile 2 sits at (30,276) and is
        /// 340×0.485 ≈ 164.9 wide. Tile 3 sits at x = 370 − 164.9 ≈ 205.1 on the same row, leaving
        /// a gap of about 10.2. Tiles 4 and 5 repeat that pair at y = 532 and end at 772, inside
        /// the 800 height.
        /// </summary>
        RelativeLayout LayoutforFive(List<Service> _model)
		{
			RelativeLayout relativeLayout = new RelativeLayout();

			// The background is added first, so the tiles added afterwards draw on top of it.
			// Aspect.Fill stretches it to the whole parent size, even if that distorts the image.
			var img = new Image { Source = "background2.png", Aspect = Aspect.Fill };
			// One recognizer per tile; each gets at most one Tapped handler below.
			TapGestureRecognizer tg1 = new TapGestureRecognizer();
			TapGestureRecognizer tg2 = new TapGestureRecognizer();
			TapGestureRecognizer tg3 = new TapGestureRecognizer();
			TapGestureRecognizer tg4 = new TapGestureRecognizer();
            TapGestureRecognizer tg5 = new TapGestureRecognizer();
			relativeLayout.Children.Add(img,Constraint.Constant(0),
			                            Constraint.Constant(0),
			                            Constraint.RelativeToParent((p)=>p.Width),
			                            Constraint.RelativeToParent((p)=>p.Height));

            // Across all five builders the second argument is 1 for a full-width tile and 2 for a
            // half-width one.
            RelativeLayout container = AppConfig.createContainer(_model[0], 1);
            // Attaches the handler that matches NumericId. If NumericId is outside 1 to 5, as
            // after an unmatched IdOption, tg1 gets no handler and tapping this tile does nothing.
            if (_model[0].NumericId == 1)
                tg1.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[0].NumericId == 2)
                tg1.Tapped += TapGestureAttendance_Tapped;
            if (_model[0].NumericId == 3)
                tg1.Tapped += TapGestureGradesReport_Tapped;
            if (_model[0].NumericId == 4)
                tg1.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[0].NumericId == 5)
                tg1.Tapped += TapGestureBehaviorCode_Tapped;
            // Top tile: 7.5% side margins on each side (0.075 + 0.85 + 0.075 = 1), a 2.5% top
            // margin and 30% of the parent height.
            relativeLayout.Children.Add(container,
				                         Constraint.RelativeToParent((p) => p.Width * 0.075),
				                         Constraint.RelativeToParent((p) => p.Height * 0.025),
				                         Constraint.RelativeToParent((p) => p.Width * 0.85),
			                             Constraint.RelativeToParent((p) => p.Height * 0.3));
            RelativeLayout container2 = AppConfig.createContainer(_model[1], 2);
            if (_model[1].NumericId == 1)
                tg2.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[1].NumericId == 2)
                tg2.Tapped += TapGestureAttendance_Tapped;
            if (_model[1].NumericId == 3)
                tg2.Tapped += TapGestureGradesReport_Tapped;
            if (_model[1].NumericId == 4)
                tg2.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[1].NumericId == 5)
                tg2.Tapped += TapGestureBehaviorCode_Tapped;
            // Sits under tile 1 with a gap of 2% of the parent height, left-aligned with it and
            // 48.5% of its width. This leaves 3% of tile 1's width between the two half tiles.
            relativeLayout.Children.Add(container2,
			            Constraint.RelativeToView(container, (p, v) => v.X),
			            Constraint.RelativeToView(container, (p, v) => v.Y + v.Height + p.Height * 0.02),
			            Constraint.RelativeToView(container, (p, v) => v.Width * 0.485),
			            Constraint.RelativeToView(container, (p, v) => v.Height)
			           );

            // Second half tile of the middle row.
            RelativeLayout container3 = AppConfig.createContainer(_model[2], 2);
            if (_model[2].NumericId == 1)
                tg3.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[2].NumericId == 2)
                tg3.Tapped += TapGestureAttendance_Tapped;
            if (_model[2].NumericId == 3)
                tg3.Tapped += TapGestureGradesReport_Tapped;
            if (_model[2].NumericId == 4)
                tg3.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[2].NumericId == 5)
                tg3.Tapped += TapGestureBehaviorCode_Tapped;
            // x = 0.925·W minus its own width puts this tile's right edge at 92.5% of the parent
            // width, the same as tile 1's right edge (0.075 + 0.85).
            relativeLayout.Children.Add(container3,
                          Constraint.RelativeToView(container2, (p, v) => p.Width * 0.925 - v.Width),
                          Constraint.RelativeToView(container2, (p, v) => v.Y),
                          Constraint.RelativeToView(container2, (p, v) => v.Width),
                          Constraint.RelativeToView(container, (p, v) => v.Height)
                         );

            // First tile of the bottom row.
            RelativeLayout container4 = AppConfig.createContainer(_model[3], 2);
            if (_model[3].NumericId == 1)
                tg4.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[3].NumericId == 2)
                tg4.Tapped += TapGestureAttendance_Tapped;
            if (_model[3].NumericId == 3)
                tg4.Tapped += TapGestureGradesReport_Tapped;
            if (_model[3].NumericId == 4)
                tg4.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[3].NumericId == 5)
                tg4.Tapped += TapGestureBehaviorCode_Tapped;
            // Starts a third row under tile 2, using the same 2% gap and the same half width.
            relativeLayout.Children.Add(container4,
                          Constraint.RelativeToView(container2, (p, v) => v.X),
                          Constraint.RelativeToView(container2, (p, v) => v.Y + v.Height + p.Height * 0.02),
                          Constraint.RelativeToView(container2, (p, v) => v.Width),
                          Constraint.RelativeToView(container, (p, v) => v.Height)
                         );

            // Last tile, the right half of the bottom row.
            RelativeLayout container5 = AppConfig.createContainer(_model[4], 2);
            if (_model[4].NumericId == 1)
                tg5.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[4].NumericId == 2)
                tg5.Tapped += TapGestureAttendance_Tapped;
            if (_model[4].NumericId == 3)
                tg5.Tapped += TapGestureGradesReport_Tapped;
            if (_model[4].NumericId == 4)
                tg5.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[4].NumericId == 5)
                tg5.Tapped += TapGestureBehaviorCode_Tapped;
            // Takes x from tile 3 and y from tile 4, so it sits in the right column of the bottom
            // row.
            relativeLayout.Children.Add(container5,
                          Constraint.RelativeToView(container3, (p, v) => v.X),
                          Constraint.RelativeToView(container4, (p, v) => v.Y),
                          Constraint.RelativeToView(container4, (p, v) => v.Width),
                          Constraint.RelativeToView(container, (p, v) => v.Height)
                         );

			
			// Each recognizer goes on the tile whose service it was wired for. Pairing them
			// differently would open the wrong page from a tile.
			container.GestureRecognizers.Add(tg1);
			container2.GestureRecognizers.Add(tg2);
			container3.GestureRecognizers.Add(tg3);
            container4.GestureRecognizers.Add(tg4);
            container5.GestureRecognizers.Add(tg5);

			return relativeLayout;
		}




        /// <summary>
        /// Four services: two rows of two half-width tiles and no full-width tile. Tile 1's width
        /// is computed straight from the parent as 0.85 × 0.485 (about 164.9 on a 400-wide parent),
        /// the same width half tiles get in the other builders.
        /// </summary>
        RelativeLayout LayoutforFour(List<Service> _model)
		{
			RelativeLayout relativeLayout = new RelativeLayout();
			var img = new Image { Source = "background2.png", Aspect = Aspect.Fill };
			TapGestureRecognizer tg1 = new TapGestureRecognizer();
			TapGestureRecognizer tg2 = new TapGestureRecognizer();
			TapGestureRecognizer tg3 = new TapGestureRecognizer();
			TapGestureRecognizer tg4 = new TapGestureRecognizer();
			relativeLayout.Children.Add(img,Constraint.Constant(0),
			                            Constraint.Constant(0),
			                            Constraint.RelativeToParent((p)=>p.Width),
			                            Constraint.RelativeToParent((p)=>p.Height));

            // Passes 2 because the first tile is half width in this layout.
            RelativeLayout container = AppConfig.createContainer(_model[0], 2);

            
            
            if (_model[0].NumericId == 1)
                tg1.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[0].NumericId == 2)
                tg1.Tapped += TapGestureAttendance_Tapped;
            if (_model[0].NumericId == 3)
                tg1.Tapped += TapGestureGradesReport_Tapped;
            if (_model[0].NumericId == 4)
                tg1.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[0].NumericId == 5)
                tg1.Tapped += TapGestureBehaviorCode_Tapped;

            // Same origin and height as the full-width top tile in the odd-count layouts, but only
            // the left half of that width.
            relativeLayout.Children.Add(container,
				                         Constraint.RelativeToParent((p) => p.Width * 0.075),
				                         Constraint.RelativeToParent((p) => p.Height * 0.025),
				                         Constraint.RelativeToParent((p) => (p.Width * 0.85 * 0.485)),
			                             Constraint.RelativeToParent((p) => p.Height * 0.3));

            RelativeLayout container2 = AppConfig.createContainer(_model[1], 2);
            if (_model[1].NumericId == 1)
                tg2.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[1].NumericId == 2)
                tg2.Tapped += TapGestureAttendance_Tapped;
            if (_model[1].NumericId == 3)
                tg2.Tapped += TapGestureGradesReport_Tapped;
            if (_model[1].NumericId == 4)
                tg2.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[1].NumericId == 5)
                tg2.Tapped += TapGestureBehaviorCode_Tapped;
            // Right column of the top row. The 0.925·W minus width rule right-aligns it with the
            // 92.5% edge, and it copies tile 1's y and size.
            relativeLayout.Children.Add(container2,
			            Constraint.RelativeToView(container, (p, v) => p.Width * 0.925 - v.Width),
			            Constraint.RelativeToView(container, (p, v) => v.Y),
			            Constraint.RelativeToView(container, (p, v) => v.Width),
			            Constraint.RelativeToView(container, (p, v) => v.Height)
			           );

            RelativeLayout container3 = AppConfig.createContainer(_model[2], 2);
            if (_model[2].NumericId == 1)
                tg3.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[2].NumericId == 2)
                tg3.Tapped += TapGestureAttendance_Tapped;
            if (_model[2].NumericId == 3)
                tg3.Tapped += TapGestureGradesReport_Tapped;
            if (_model[2].NumericId == 4)
                tg3.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[2].NumericId == 5)
                tg3.Tapped += TapGestureBehaviorCode_Tapped;
            // Bottom-left tile under tile 1 with the 2% gap; with an 800-high parent that is y =
            // 20 + 240 + 16 = 276.
            relativeLayout.Children.Add(container3,
                          Constraint.RelativeToView(container, (p, v) => v.X),
                          Constraint.RelativeToView(container, (p, v) => v.Y + v.Height + p.Height * 0.02),
                          Constraint.RelativeToView(container, (p, v) => v.Width),
                          Constraint.RelativeToView(container, (p, v) => v.Height)
                         );

            RelativeLayout container4 = AppConfig.createContainer(_model[3], 2);
            if (_model[3].NumericId == 1)
                tg4.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[3].NumericId == 2)
                tg4.Tapped += TapGestureAttendance_Tapped;
            if (_model[3].NumericId == 3)
                tg4.Tapped += TapGestureGradesReport_Tapped;
            if (_model[3].NumericId == 4)
                tg4.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[3].NumericId == 5)
                tg4.Tapped += TapGestureBehaviorCode_Tapped;
            // Takes x from tile 2 and y from tile 3, placing it bottom right.
            relativeLayout.Children.Add(container4,
                          Constraint.RelativeToView(container2, (p, v) => v.X),
                          Constraint.RelativeToView(container3, (p, v) => v.Y),
                          Constraint.RelativeToView(container3, (p, v) => v.Width),
                          Constraint.RelativeToView(container, (p, v) => v.Height)
                         );


			
			container.GestureRecognizers.Add(tg1);
			container2.GestureRecognizers.Add(tg2);
			container3.GestureRecognizers.Add(tg3);
            container4.GestureRecognizers.Add(tg4);

			return relativeLayout;
		}

        /// <summary>
        /// Three services: a full-width tile on top and two half tiles beneath it, with the same
        /// constraints as the first three tiles of LayoutforFive.
        /// </summary>
        RelativeLayout LayoutforThree(List<Service> _model)
		{
			RelativeLayout relativeLayout = new RelativeLayout();
			var img = new Image { Source = "background2.png", Aspect = Aspect.Fill };
			TapGestureRecognizer tg1 = new TapGestureRecognizer();
			TapGestureRecognizer tg2 = new TapGestureRecognizer();
			TapGestureRecognizer tg3 = new TapGestureRecognizer();
			relativeLayout.Children.Add(img,Constraint.Constant(0),
			                            Constraint.Constant(0),
			                            Constraint.RelativeToParent((p)=>p.Width),
			                            Constraint.RelativeToParent((p)=>p.Height));

            // Full-width top tile, so it passes 1, as LayoutforOne and LayoutforFive do.
            RelativeLayout container = AppConfig.createContainer(_model[0], 1);
            if (_model[0].NumericId == 1)
                tg1.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[0].NumericId == 2)
                tg1.Tapped += TapGestureAttendance_Tapped;
            if (_model[0].NumericId == 3)
                tg1.Tapped += TapGestureGradesReport_Tapped;
            if (_model[0].NumericId == 4)
                tg1.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[0].NumericId == 5)
                tg1.Tapped += TapGestureBehaviorCode_Tapped;
            relativeLayout.Children.Add(container,
				                         Constraint.RelativeToParent((p) => p.Width * 0.075),
				                         Constraint.RelativeToParent((p) => p.Height * 0.025),
				                         Constraint.RelativeToParent((p) => p.Width * 0.85),
			                             Constraint.RelativeToParent((p) => p.Height * 0.3));
            RelativeLayout container2 = AppConfig.createContainer(_model[1], 2);
            if (_model[1].NumericId == 1)
                tg2.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[1].NumericId == 2)
                tg2.Tapped += TapGestureAttendance_Tapped;
            if (_model[1].NumericId == 3)
                tg2.Tapped += TapGestureGradesReport_Tapped;
            if (_model[1].NumericId == 4)
                tg2.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[1].NumericId == 5)
                tg2.Tapped += TapGestureBehaviorCode_Tapped;
            // Left half tile under the top tile, separated by 2% of the parent height.
            relativeLayout.Children.Add(container2,
			            Constraint.RelativeToView(container, (p, v) => v.X),
			            Constraint.RelativeToView(container, (p, v) => v.Y + v.Height + p.Height * 0.02),
			            Constraint.RelativeToView(container, (p, v) => v.Width * 0.485),
			            Constraint.RelativeToView(container, (p, v) => v.Height)
			           );

            RelativeLayout container3 = AppConfig.createContainer(_model[2], 2);
            if (_model[2].NumericId == 1)
                tg3.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[2].NumericId == 2)
                tg3.Tapped += TapGestureAttendance_Tapped;
            if (_model[2].NumericId == 3)
                tg3.Tapped += TapGestureGradesReport_Tapped;
            if (_model[2].NumericId == 4)
                tg3.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[2].NumericId == 5)
                tg3.Tapped += TapGestureBehaviorCode_Tapped;
            // Right half tile, right-aligned at 92.5% of the parent width on the same row as tile
            // 2.
            relativeLayout.Children.Add(container3,
                          Constraint.RelativeToView(container2, (p, v) => p.Width * 0.925 - v.Width),
                          Constraint.RelativeToView(container2, (p, v) => v.Y),
                          Constraint.RelativeToView(container2, (p, v) => v.Width),
                          Constraint.RelativeToView(container, (p, v) => v.Height)
                         );
			
			container.GestureRecognizers.Add(tg1);
			container2.GestureRecognizers.Add(tg2);
			container3.GestureRecognizers.Add(tg3);

			return relativeLayout;
		}


        /// <summary>
        /// Two services: a single row of two half-width tiles, matching the top row of
        /// LayoutforFour.
        /// </summary>
        RelativeLayout LayoutforTwo(List<Service> _model)
		{
			RelativeLayout relativeLayout = new RelativeLayout();
			var img = new Image { Source = "background2.png", Aspect = Aspect.Fill };
			TapGestureRecognizer tg1 = new TapGestureRecognizer();
			TapGestureRecognizer tg2 = new TapGestureRecognizer();
			relativeLayout.Children.Add(img,Constraint.Constant(0),
			                            Constraint.Constant(0),
			                            Constraint.RelativeToParent((p)=>p.Width),
			                            Constraint.RelativeToParent((p)=>p.Height));

            // Both tiles here are half width, so each passes 2.
            RelativeLayout container = AppConfig.createContainer(_model[0], 2);
            if (_model[0].NumericId == 1)
                tg1.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[0].NumericId == 2)
                tg1.Tapped += TapGestureAttendance_Tapped;
            if (_model[0].NumericId == 3)
                tg1.Tapped += TapGestureGradesReport_Tapped;
            if (_model[0].NumericId == 4)
                tg1.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[0].NumericId == 5)
                tg1.Tapped += TapGestureBehaviorCode_Tapped;
            // Half of the 85% content width, minus the 3% share kept for the gap between the pair.
            relativeLayout.Children.Add(container,
				                         Constraint.RelativeToParent((p) => p.Width * 0.075),
				                         Constraint.RelativeToParent((p) => p.Height * 0.025),
				                         Constraint.RelativeToParent((p) => (p.Width * 0.85 * 0.485)),
			                             Constraint.RelativeToParent((p) => p.Height * 0.3));



            RelativeLayout container2 = AppConfig.createContainer(_model[1], 2);

            if (_model[1].NumericId == 1)
                tg2.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[1].NumericId == 2)
                tg2.Tapped += TapGestureAttendance_Tapped;
            if (_model[1].NumericId == 3)
                tg2.Tapped += TapGestureGradesReport_Tapped;
            if (_model[1].NumericId == 4)
                tg2.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[1].NumericId == 5)
                tg2.Tapped += TapGestureBehaviorCode_Tapped;
            // Same y and size as tile 1, with x set so the tile ends at 92.5% of the parent width.
            relativeLayout.Children.Add(container2,
			                            Constraint.RelativeToView(container, (p, v) => p.Width * 0.925 - v.Width),
			                            Constraint.RelativeToView(container, (p, v) => v.Y),
			                            Constraint.RelativeToView(container, (p, v) => v.Width),
			                            Constraint.RelativeToView(container, (p, v) => v.Height)
			                           );
			
			container.GestureRecognizers.Add(tg1);
			container2.GestureRecognizers.Add(tg2);
			return relativeLayout;
		}
        /// <summary>
        /// One service: only the full-width top tile, covering 2.5% to 32.5% of the page height, so
        /// the rest of the page shows the background.
        /// </summary>
        RelativeLayout LayoutforOne(List<Service> _model)
		{
            RelativeLayout relativeLayout = new RelativeLayout();

            var img = new Image { Source = "background2.png", Aspect = Aspect.Fill };
			TapGestureRecognizer tg1 = new TapGestureRecognizer();
			relativeLayout.Children.Add(img,Constraint.Constant(0),
			                            Constraint.Constant(0),
			                            Constraint.RelativeToParent((p)=>p.Width),
			                            Constraint.RelativeToParent((p)=>p.Height));

            // Full-width tile, so it passes 1.
            RelativeLayout container = AppConfig.createContainer(_model[0], 1);
            if (_model[0].NumericId == 1)
                tg1.Tapped += TapGesturePortalWeb_Tapped;
            if (_model[0].NumericId == 2)
                tg1.Tapped += TapGestureAttendance_Tapped;
            if (_model[0].NumericId == 3)
                tg1.Tapped += TapGestureGradesReport_Tapped;
            if (_model[0].NumericId == 4)
                tg1.Tapped += TapGestureFollowMeetings_Tapped;
            if (_model[0].NumericId == 5)
                tg1.Tapped += TapGestureBehaviorCode_Tapped;
            relativeLayout.Children.Add(container,
				                         Constraint.RelativeToParent((p) => p.Width * 0.075),
				                         Constraint.RelativeToParent((p) => p.Height * 0.025),
				                         Constraint.RelativeToParent((p) => p.Width * 0.85),
			                             Constraint.RelativeToParent((p) => p.Height * 0.3));
			
			container.GestureRecognizers.Add(tg1);
			return relativeLayout;
		}
        /// <summary>
        /// Model is not assigned here; it comes from Preload, which reads MainPage.STD.
        /// </summary>
        public DashboardStudentPage(List<Service> model)
        {

        }

        protected override void Preload()
        {
            // Assigns the shared list reference rather than a copy. InitializePhoneUI reads Model,
            // so this must happen before that method runs.
            Model = MainPage.STD;
        }

        /// <summary>
        /// Each tap builds a new page instance and pushes it onto this page's navigation stack.
        /// </summary>
        private void TapGesturePortalWeb_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new PortalWebPage());
		}

		/// <summary>
		/// Bound to tiles whose NumericId is 4.
		/// </summary>
		private void TapGestureFollowMeetings_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new FollowUpMeetingsPage());
		}

		private void TapGestureBehaviorCode_Tapped(object sender, EventArgs e)
		{
			// Passes null as the constructor argument, as the attendance and grades handlers below
			// also do.
			Navigation.PushAsync(new BehaviorCodePage(null));
		}

		private void TapGestureAttendance_Tapped(object sender, EventArgs e)
		{
			// Bound to tiles whose NumericId is 2.
			Navigation.PushAsync(new AttendancePage(null));
		}

		private void TapGestureGradesReport_Tapped(object sender, EventArgs e)
		{
			// Bound to tiles whose NumericId is 3.
			Navigation.PushAsync(new GradesReportPage(null));
		}

        /// <summary>
        /// Runs each time the page appears. On Android the custom tabs are set again from
        /// AppConfig.TabIcons through the dependency service, and other platforms skip this step.
        /// DependencyService.Get returns null if no implementation is registered, so this call
        /// needs the Android registration.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<Garledor.Core.Dependencies.ICustomizerTab>().SetCustomTabs(AppConfig.TabIcons);
            }
        }
    }
}
