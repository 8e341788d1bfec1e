/*
 * Builds a dashboard of up to five tappable tiles, one per service in Model, and sends taps to the
 * page that matches each service. Preload takes the service list from MainPage.SCD.
 * InitializePhoneUI then rewrites each service's NumericId, Name and Icon from its IdOption and
 * picks one of five layout builders by the list's count. Each builder puts a stretched background
 * image under tiles made by AppConfig.createContainer, places them with RelativeLayout
 * constraints, and attaches a tap recognizer whose handler is chosen by NumericId. A tile's
 * position comes from its index in the list, while its target page comes from its NumericId;
 * tablets get the same layout, and on Android the tab icons are set each time the page appears.
 */
using Garledor.UI.Pages;
using System;
using Xamarin.Forms;
using NORRERA.App.Models;
using System.Collections.Generic;
using NORRERA.Config;
using Garledor.Core.Dependencies;

namespace NORRERA.App.Pages
{
    public class DashboardSchoolPage : BasePage
    {
        /// <summary>
        /// Service list the dashboard is drawn from. Preload assigns MainPage.SCD to it, so it
        /// refers to that same list, and the edits made in InitializePhoneUI are visible through
        /// both. It must be non-null before InitializePhoneUI runs, because the loop there reads it
        /// directly.
        /// </summary>
        public List<Service> Model;

        /// <summary>
        /// Builds the whole screen in three steps: the toolbar, then display data for each service,
        /// then a layout chosen by how many services there are.
        /// </summary>
        protected override void InitializePhoneUI()
        {
            Icon = "ic_centroedu_gris.png";
            // Adds a settings button at priority 0. Each tap pushes a new SettingsPage onto the
            // navigation stack without awaiting the push.
            ToolbarItems.Add(new ToolbarItem(AppResources.Settings, "ic_configuracion.png", () => {
                Navigation.PushAsync(new SettingsPage());
            }, ToolbarItemOrder.Default, 0));

            // Maps each service's IdOption to a NumericId from 1 to 5, a localized label and an
            // icon. The layout builders later read NumericId to pick a tap handler. The
            // comparisons are exact and case-sensitive, and a service whose IdOption matches none
            // of the five keeps the NumericId, Name and Icon it already had.
            foreach (var element in Model)
            {
                if (element.IdOption == "noticias")
                {
                  element.NumericId = 1;
                  element.Name = AppResources.News;
                    element.Icon = "ic_menu_noticias.png";
                }
                if (element.IdOption == "informacion")
                {
                  element.NumericId = 2;
                  // The newline splits the label over two lines inside the tile. The calendar and
                  // documents labels are split the same way.
                  element.Name = AppResources.General + "\n" + AppResources.Information ;
                  element.Icon = "ic_menu_informaciongen.png";
              }
              if (element.IdOption == "boletines")
              {
                  element.NumericId = 3;
                  element.Name = AppResources.Newsletters; ;
                  element.Icon = "ic_menu_boletinesinf.png";
              }
              if (element.IdOption == "calendario")
              {
                  element.NumericId = 4;
                  element.Name = AppResources.SchoolC + "\n" + AppResources.Calendar;
                  element.Icon = "ic_menu_calendarioesc.png";
              }
              if (element.IdOption == "documentos")
              {
                  element.NumericId = 5;
                  element.Name = AppResources.Schoold + "\n" + AppResources.documents;
                  element.Icon = "ic_menu_documentosins.png";
              }

          }

                // Only counts 1 to 5 have a layout. With an empty list or more than five services,
                // no case matches and Content is left as it was. Each builder indexes from
                // _model[0] up to _model[count-1], so the case must match the list length.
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
          }
        }

        /// <summary>
        /// Tablets reuse the phone layout. All its sizes are fractions of the page, so no separate
        /// tablet measurements exist.
        /// </summary>
        protected override void InitializeTabletUI()
        {
            InitializePhoneUI();
        }

        protected override string ScreenName { get { return AppResources.School; } }

        /// <summary>
        /// Five tiles: one full-width tile on top, then two rows of two half-width tiles. On a 400
        /// by 800 page, the top tile sits at (30, 20) and is 340 by 240. The second row starts at y
        /// = 20 + 240 + 16 = 276 and the third at 276 + 240 + 16 = 532, so the third row ends at
        /// 772, inside the page.
        /// </summary>
        RelativeLayout LayoutforFive(List<Service> _model)
        {
          var LayoutPrincipal = new RelativeLayout();
          // The background is added first so it lies beneath every tile. Aspect.Fill stretches it
          // to the parent's full width and height, ignoring the image's own proportions.
          LayoutPrincipal.Children.Add(new Image { Source = "background2.png", Aspect = Aspect.Fill }, Constraint.Constant(0), Constraint.Constant(0),
            Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

          // The second argument is 1 for the tile that spans the full width and 2 for the
          // half-width tiles below it. Every builder uses the same pairing.
          var container1 = AppConfig.createContainer(_model[0], 1);
          // A left margin of 0.075 of the width plus a width of 0.85 puts the right edge at 0.925,
          // which leaves equal 7.5 percent margins. The height is 30 percent of the page, and
          // every other tile copies container1's height.
          LayoutPrincipal.Children.Add(container1,
          Constraint.RelativeToParent(p => p.Width * 0.075), Constraint.RelativeToParent(p => p.Height * 0.025),
          Constraint.RelativeToParent(p => p.Width * 0.85), Constraint.RelativeToParent(p => p.Height * 0.30));

          var container2 = AppConfig.createContainer(_model[1], 2);
          // Left tile of the second row. It has the same X as container1 and sits 2 percent of
          // page height below it. Its width is 0.485 of container1's, so 0.85 × 0.485 = 0.41225 of
          // the page width, about 164.9 on a 400-wide page.
          LayoutPrincipal.Children.Add(container2,
          Constraint.RelativeToView(container1, (p, v) => { return v.X; }),
          Constraint.RelativeToView(container1, (p, v) => { return v.Y + v.Height + p.Height * 0.020; }),
          Constraint.RelativeToView(container1, (p, v) => { return v.Width * 0.485; }),
          Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

          var container3 = AppConfig.createContainer(_model[2], 2);
          // X is chosen so the right edge lands at 0.925 of the page width, in line with
          // container1. With both half tiles 0.41225 wide, this gives X = 0.51275 and a gap of
          // about 0.0255 of the width between them.
          LayoutPrincipal.Children.Add(container3,
          Constraint.RelativeToView(container2, (p, v) => { return p.Width * 0.925 - v.Width; }),
          Constraint.RelativeToView(container2, (p, v) => { return v.Y; }),
          Constraint.RelativeToView(container2, (p, v) => { return v.Width; }),
          Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

          var container4 = AppConfig.createContainer(_model[3], 2);
          // Third-row left tile, with the same X and width as container2. It sits one tile height
          // plus 2 percent of page height below container2's top.
          LayoutPrincipal.Children.Add(container4,
          Constraint.RelativeToView(container2, (p, v) => { return v.X; }),
          Constraint.RelativeToView(container2, (p, v) => { return v.Y + v.Height + p.Height * 0.020; }),
          Constraint.RelativeToView(container2, (p, v) => { return v.Width; }),
          Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

          var container5 = AppConfig.createContainer(_model[4], 2);
          // Takes its X from container3 and its Y and width from container4, so it lines up under
          // container3 and beside container4. These view-relative constraints read other tiles'
          // bounds, so those tiles must remain children of this same layout.
          LayoutPrincipal.Children.Add(container5,
          Constraint.RelativeToView(container3, (p, v) => { return v.X; }),
          Constraint.RelativeToView(container4, (p, v) => { return v.Y; }),
          Constraint.RelativeToView(container4, (p, v) => { return v.Width; }),
          Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

          // Each tile gets its own recognizer so that it can have its own handler.
          var _tgrContainer1 = new TapGestureRecognizer();
          var _tgrContainer2 = new TapGestureRecognizer();
          var _tgrContainer3 = new TapGestureRecognizer();
          var _tgrContainer4 = new TapGestureRecognizer();
          var _tgrContainer5 = new TapGestureRecognizer();

          // NumericId holds one value, so at most one of these five tests can pass. A tile whose
          // NumericId is outside 1 to 5 gets a recognizer with no handler, and tapping it does
          // nothing. The same five tests repeat for every tile in every builder.
          if(_model[0].NumericId == 1){
            _tgrContainer1.Tapped += TapGestureNotifications_Tapped;
          }
          if(_model[0].NumericId == 2){
            _tgrContainer1.Tapped += TapGestureInformationGeneral_Tapped;
          }
          if(_model[0].NumericId == 3){
            _tgrContainer1.Tapped += TapGestureNewsLetter_Tapped;
          }
          if(_model[0].NumericId == 4){
            _tgrContainer1.Tapped += TapGestureCalendar_Tapped;
          }
          if(_model[0].NumericId == 5){
            _tgrContainer1.Tapped += TapGestureDocuments_Tapped;
          }


          if(_model[1].NumericId == 1){
            _tgrContainer2.Tapped += TapGestureNotifications_Tapped;
          }
          if(_model[1].NumericId == 2){
            _tgrContainer2.Tapped += TapGestureInformationGeneral_Tapped;
          }
          if(_model[1].NumericId == 3){
            _tgrContainer2.Tapped += TapGestureNewsLetter_Tapped;
          }
          if(_model[1].NumericId == 4){
            _tgrContainer2.Tapped += TapGestureCalendar_Tapped;
          }
          if(_model[1].NumericId == 5){
            _tgrContainer2.Tapped += TapGestureDocuments_Tapped;
          }

          if(_model[2].NumericId == 1){
            _tgrContainer3.Tapped += TapGestureNotifications_Tapped;
          }
          if(_model[2].NumericId == 2){
            _tgrContainer3.Tapped += TapGestureInformationGeneral_Tapped;
          }
          if(_model[2].NumericId == 3){
            _tgrContainer3.Tapped += TapGestureNewsLetter_Tapped;
          }
          if(_model[2].NumericId == 4){
            _tgrContainer3.Tapped += TapGestureCalendar_Tapped;
          }
          if(_model[2].NumericId == 5){
            _tgrContainer3.Tapped += TapGestureDocuments_Tapped;
          }

          if(_model[3].NumericId == 1){
            _tgrContainer4.Tapped += TapGestureNotifications_Tapped;
          }
          if(_model[3].NumericId == 2){
            _tgrContainer4.Tapped += TapGestureInformationGeneral_Tapped;
          }
          if(_model[3].NumericId == 3){
            _tgrContainer4.Tapped += TapGestureNewsLetter_Tapped;
          }
          if(_model[3].NumericId == 4){
            _tgrContainer4.Tapped += TapGestureCalendar_Tapped;
          }
          if(_model[3].NumericId == 5){
            _tgrContainer4.Tapped += TapGestureDocuments_Tapped;
          }

          if(_model[4].NumericId == 1){
            _tgrContainer5.Tapped += TapGestureNotifications_Tapped;
          }
          if(_model[4].NumericId == 2){
            _tgrContainer5.Tapped += TapGestureInformationGeneral_Tapped;
          }
          if(_model[4].NumericId == 3){
            _tgrContainer5.Tapped += TapGestureNewsLetter_Tapped;
          }
          if(_model[4].NumericId == 4){
            _tgrContainer5.Tapped += TapGestureCalendar_Tapped;
          }
          if(_model[4].NumericId == 5){
            _tgrContainer5.Tapped += TapGestureDocuments_Tapped;
          }

          // Attaching the recognizer is what makes a tile respond to taps. Each recognizer goes on
          // the container built from the same list index.
          container1.GestureRecognizers.Add(_tgrContainer1);
          container2.GestureRecognizers.Add(_tgrContainer2);
          container3.GestureRecognizers.Add(_tgrContainer3);
          container4.GestureRecognizers.Add(_tgrContainer4);
          container5.GestureRecognizers.Add(_tgrContainer5);

          // InitializePhoneUI assigns the returned layout to Content.
          return LayoutPrincipal;

        }
      /// <summary>
      /// Four half-width tiles in a two-by-two grid, with no full-width top tile. container1 takes
      /// its width straight from the page as 0.85 × 0.485, the width the half tiles have in the
      /// five-tile layout, so both layouts use the same columns.
      /// </summary>
      RelativeLayout LayoutforFour(List<Service> _model)
      {
        var LayoutPrincipal = new RelativeLayout();
        LayoutPrincipal.Children.Add(new Image { Source = "background2.png", Aspect = Aspect.Fill }, Constraint.Constant(0), Constraint.Constant(0),
          Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

        var container1 = AppConfig.createContainer(_model[0], 2);
        // On a 400 by 800 page, this tile sits at (30, 20) and is about 164.9 by 240.
        LayoutPrincipal.Children.Add(container1,
        Constraint.RelativeToParent(p => p.Width * 0.075), Constraint.RelativeToParent(p => p.Height * 0.025),
        Constraint.RelativeToParent(p => p.Width * 0.85 * 0.485), Constraint.RelativeToParent(p => p.Height * 0.30));

        var container2 = AppConfig.createContainer(_model[1], 2);
        // The right edge is pinned at 0.925 of the page width, and the top is aligned with
        // container1.
        LayoutPrincipal.Children.Add(container2,
        Constraint.RelativeToView(container1, (p, v) => { return p.Width * 0.925 - v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Y; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

        var container3 = AppConfig.createContainer(_model[2], 2);
        // The second row starts 2 percent of page height below container1: 20 + 240 + 16 = 276 on
        // an 800-tall page.
        LayoutPrincipal.Children.Add(container3,
        Constraint.RelativeToView(container1, (p, v) => { return v.X; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Y + v.Height + p.Height * 0.020; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

        var container4 = AppConfig.createContainer(_model[3], 2);
        // Takes X from the top-right tile and Y from the bottom-left tile, which completes the
        // grid.
        LayoutPrincipal.Children.Add(container4,
        Constraint.RelativeToView(container2, (p, v) => { return v.X; }),
        Constraint.RelativeToView(container3, (p, v) => { return v.Y; }),
        Constraint.RelativeToView(container3, (p, v) => { return v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

        var _tgrContainer1 = new TapGestureRecognizer();
        var _tgrContainer2 = new TapGestureRecognizer();
        var _tgrContainer3 = new TapGestureRecognizer();
        var _tgrContainer4 = new TapGestureRecognizer();

        // The handler depends on NumericId, not on position. Any tile can open any of the five
        // pages, depending on the order of the list.
        if(_model[0].NumericId == 1){
          _tgrContainer1.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[0].NumericId == 2){
          _tgrContainer1.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[0].NumericId == 3){
          _tgrContainer1.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[0].NumericId == 4){
          _tgrContainer1.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[0].NumericId == 5){
          _tgrContainer1.Tapped += TapGestureDocuments_Tapped;
        }


        if(_model[1].NumericId == 1){
          _tgrContainer2.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[1].NumericId == 2){
          _tgrContainer2.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[1].NumericId == 3){
          _tgrContainer2.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[1].NumericId == 4){
          _tgrContainer2.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[1].NumericId == 5){
          _tgrContainer2.Tapped += TapGestureDocuments_Tapped;
        }

        if(_model[2].NumericId == 1){
          _tgrContainer3.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[2].NumericId == 2){
          _tgrContainer3.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[2].NumericId == 3){
          _tgrContainer3.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[2].NumericId == 4){
          _tgrContainer3.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[2].NumericId == 5){
          _tgrContainer3.Tapped += TapGestureDocuments_Tapped;
        }

        if(_model[3].NumericId == 1){
          _tgrContainer4.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[3].NumericId == 2){
          _tgrContainer4.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[3].NumericId == 3){
          _tgrContainer4.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[3].NumericId == 4){
          _tgrContainer4.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[3].NumericId == 5){
          _tgrContainer4.Tapped += TapGestureDocuments_Tapped;
        }

        container1.GestureRecognizers.Add(_tgrContainer1);
        container2.GestureRecognizers.Add(_tgrContainer2);
        container3.GestureRecognizers.Add(_tgrContainer3);
        container4.GestureRecognizers.Add(_tgrContainer4);

        return LayoutPrincipal;

      }
      /// <summary>
      /// Three tiles: a full-width tile on top and two half-width tiles beneath it. They use the
      /// same fractions as the first two rows of the five-tile layout.
      /// </summary>
      RelativeLayout LayoutforThree(List<Service> _model)
      {
        var LayoutPrincipal = new RelativeLayout();
        LayoutPrincipal.Children.Add(new Image { Source = "background2.png", Aspect = Aspect.Fill }, Constraint.Constant(0), Constraint.Constant(0),
          Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

        var container1 = AppConfig.createContainer(_model[0], 1);
        LayoutPrincipal.Children.Add(container1,
        Constraint.RelativeToParent(p => p.Width * 0.075), Constraint.RelativeToParent(p => p.Height * 0.025),
        Constraint.RelativeToParent(p => p.Width * 0.85), Constraint.RelativeToParent(p => p.Height * 0.30));

        // 0.485 of container1's width, where container1 is already 0.85 of the page width.
        var container2 = AppConfig.createContainer(_model[1], 2);
        LayoutPrincipal.Children.Add(container2,
        Constraint.RelativeToView(container1, (p, v) => { return v.X; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Y + v.Height + p.Height * 0.020; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Width * 0.485; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

        var container3 = AppConfig.createContainer(_model[2], 2);
        // Uses the same right-edge rule as the other builders, so the right column stays flush
        // with the top tile.
        LayoutPrincipal.Children.Add(container3,
        Constraint.RelativeToView(container2, (p, v) => { return p.Width * 0.925 - v.Width; }),
        Constraint.RelativeToView(container2, (p, v) => { return v.Y; }),
        Constraint.RelativeToView(container2, (p, v) => { return v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

        var _tgrContainer1 = new TapGestureRecognizer();
        var _tgrContainer2 = new TapGestureRecognizer();
        var _tgrContainer3 = new TapGestureRecognizer();

        if(_model[0].NumericId == 1){
          _tgrContainer1.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[0].NumericId == 2){
          _tgrContainer1.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[0].NumericId == 3){
          _tgrContainer1.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[0].NumericId == 4){
          _tgrContainer1.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[0].NumericId == 5){
          _tgrContainer1.Tapped += TapGestureDocuments_Tapped;
        }


        if(_model[1].NumericId == 1){
          _tgrContainer2.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[1].NumericId == 2){
          _tgrContainer2.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[1].NumericId == 3){
          _tgrContainer2.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[1].NumericId == 4){
          _tgrContainer2.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[1].NumericId == 5){
          _tgrContainer2.Tapped += TapGestureDocuments_Tapped;
        }

        if(_model[2].NumericId == 1){
          _tgrContainer3.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[2].NumericId == 2){
          _tgrContainer3.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[2].NumericId == 3){
          _tgrContainer3.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[2].NumericId == 4){
          _tgrContainer3.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[2].NumericId == 5){
          _tgrContainer3.Tapped += TapGestureDocuments_Tapped;
        }

        container1.GestureRecognizers.Add(_tgrContainer1);
        container2.GestureRecognizers.Add(_tgrContainer2);
        container3.GestureRecognizers.Add(_tgrContainer3);

        return LayoutPrincipal;

      }
      /// <summary>
      /// Two half-width tiles side by side in one row, sized and placed like the top row of the
      /// four-tile layout.
      /// </summary>
      RelativeLayout LayoutforTwo(List<Service> _model)
      {
        var LayoutPrincipal = new RelativeLayout();
        LayoutPrincipal.Children.Add(new Image { Source = "background2.png", Aspect = Aspect.Fill }, Constraint.Constant(0), Constraint.Constant(0),
          Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

        var container1 = AppConfig.createContainer(_model[0], 2);
        LayoutPrincipal.Children.Add(container1,
        Constraint.RelativeToParent(p => p.Width * 0.075), Constraint.RelativeToParent(p => p.Height * 0.025),
        Constraint.RelativeToParent(p => p.Width * 0.85 * 0.485), Constraint.RelativeToParent(p => p.Height * 0.30));

        var container2 = AppConfig.createContainer(_model[1], 2);
        // X = 0.925 of page width minus the tile width, which is about 205.1 on a 400-wide page.
        LayoutPrincipal.Children.Add(container2,
        Constraint.RelativeToView(container1, (p, v) => { return p.Width * 0.925 - v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Y; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Width; }),
        Constraint.RelativeToView(container1, (p, v) => { return v.Height; }));

        var _tgrContainer1 = new TapGestureRecognizer();
        var _tgrContainer2 = new TapGestureRecognizer();

        if(_model[0].NumericId == 1){
          _tgrContainer1.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[0].NumericId == 2){
          _tgrContainer1.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[0].NumericId == 3){
          _tgrContainer1.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[0].NumericId == 4){
          _tgrContainer1.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[0].NumericId == 5){
          _tgrContainer1.Tapped += TapGestureDocuments_Tapped;
        }


        if(_model[1].NumericId == 1){
          _tgrContainer2.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[1].NumericId == 2){
          _tgrContainer2.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[1].NumericId == 3){
          _tgrContainer2.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[1].NumericId == 4){
          _tgrContainer2.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[1].NumericId == 5){
          _tgrContainer2.Tapped += TapGestureDocuments_Tapped;
        }

        container1.GestureRecognizers.Add(_tgrContainer1);
        container2.GestureRecognizers.Add(_tgrContainer2);

        return LayoutPrincipal;

      }
      /// <summary>
      /// A single full-width tile at the top. The rest of the page shows only the background.
      /// </summary>
      RelativeLayout LayoutforOne(List<Service> _model)
      {
        var LayoutPrincipal = new RelativeLayout();
        LayoutPrincipal.Children.Add(new Image { Source = "background2.png", Aspect = Aspect.Fill }, Constraint.Constant(0), Constraint.Constant(0),
          Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

        // createContainer gets 1 here, the value used for full-width tiles.
        var container1 = AppConfig.createContainer(_model[0], 1);
        LayoutPrincipal.Children.Add(container1,
        Constraint.RelativeToParent(p => p.Width * 0.075), Constraint.RelativeToParent(p => p.Height * 0.025),
        Constraint.RelativeToParent(p => p.Width * 0.85), Constraint.RelativeToParent(p => p.Height * 0.30));

        var _tgrContainer1 = new TapGestureRecognizer();

        if(_model[0].NumericId == 1){
          _tgrContainer1.Tapped += TapGestureNotifications_Tapped;
        }
        if(_model[0].NumericId == 2){
          _tgrContainer1.Tapped += TapGestureInformationGeneral_Tapped;
        }
        if(_model[0].NumericId == 3){
          _tgrContainer1.Tapped += TapGestureNewsLetter_Tapped;
        }
        if(_model[0].NumericId == 4){
          _tgrContainer1.Tapped += TapGestureCalendar_Tapped;
        }
        if(_model[0].NumericId == 5){
          _tgrContainer1.Tapped += TapGestureDocuments_Tapped;
        }

        container1.GestureRecognizers.Add(_tgrContainer1);

        return LayoutPrincipal;

      }

        /// <summary>
        /// Model is filled by Preload, not by this constructor.
        /// </summary>
        public DashboardSchoolPage(List<Service> model)
        {

        }

        /// <summary>
        /// Takes the shared service list from MainPage.SCD. Because Model then refers to that list,
        /// InitializePhoneUI's edits to its services also change the entries seen through
        /// MainPage.SCD.
        /// </summary>
        protected override void Preload()
        {
            Model = MainPage.SCD;
        }
        /// <summary>
        /// Target for NumericId 1 (IdOption "noticias"). Each of the five handlers pushes a new
        /// instance of its page on every tap.
        /// </summary>
        void TapGestureNotifications_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NotificationsPage());
        }
        /// <summary>
        /// Target for NumericId 5 (IdOption "documentos").
        /// </summary>
        void TapGestureDocuments_Tapped(object sender, EventArgs e)
        {
                Navigation.PushAsync(new InstitutionalDocumentsPage());
        }
        /// <summary>
        /// Target for NumericId 4 (IdOption "calendario").
        /// </summary>
        void TapGestureCalendar_Tapped(object sender, EventArgs e)
        {
                Navigation.PushAsync(new CalendarPage());
        }
        /// <summary>
        /// Target for NumericId 2 (IdOption "informacion").
        /// </summary>
        void TapGestureInformationGeneral_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new GeneralInformationPage());
        }
        /// <summary>
        /// Target for NumericId 3 (IdOption "boletines").
        /// </summary>
        void TapGestureNewsLetter_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NewsLetterPage());
        }

      /// <summary>
      /// Runs each time the page appears, after the base class's own appearing work. On Android
      /// only, it resolves the platform's ICustomizerTab through DependencyService and applies
      /// AppConfig.TabIcons.
      /// </summary>
      protected override void OnAppearing()
      {
        base.OnAppearing();
        if (Device.OS == TargetPlatform.Android)
              DependencyService.Get<ICustomizerTab>().SetCustomTabs(AppConfig.TabIcons);
      }
    }

}
