/*
 * Builds the coloured bar that sits above a screen's picker, and turns a failed response into
 * display text. TopPicker and TopDatePicker each wrap a new picker and an arrow image in a padded
 * StackLayout via Tools.GroupLayout. Each hands the picker back through its ref parameter. The
 * arrow is white only when the background equals Styles.Colors.DarkColor. ErrorMessage parses the
 * JSON error body.
 */
using System;
using System.Collections.Generic;
using Garledor.Core.Models;
using Garledor.UI.Controls;
using Newtonsoft.Json;
using NORRERA.App;
using Xamarin.Forms;
using Garledor.UI.HelpersApp;
using NORRERA.Config;
using Config;


namespace NORRERA.Config
{
    public static class Helpers
    {
        //Create ClassPicker Top CustomPicker
        public static StackLayout TopPicker(ref CustomPicker picker, Color background, Color textColor, EventHandler tapped)
        {
            StackLayout container = new StackLayout
            {
                BackgroundColor = background,
                Padding = new Thickness(20, 10),
                Spacing = 0
            };

            // Every call creates a new picker and overwrites the caller's variable through ref, so
            // the caller must read or bind it after this returns.
            picker = new CustomPicker
            {
                HeightRequest = 40,
                TextColor = textColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // This is exact Color equality, so a background that is only close to DarkColor gets
            // the grey arrow.
            Image imageArrow = new Image
            {
                Source = background == Styles.Colors.DarkColor ? "ic_menu_categorias_blanco.png" : "ic_menu_categoria_gris.png",
                Aspect = Aspect.AspectFit
            };

            StackLayout holder = Tools.GroupLayout(picker, null, imageArrow);

            container.Children.Add(holder);

            // Only the arrow image raises tapped. The picker's own area gets no handler here.
            Tools.TapHandler(imageArrow, tapped);

            return container;
        }

        public static StackLayout TopDatePicker(ref CustomDatePicker picker, Color background, Color textColor, string Title = null)
        {
            StackLayout container = new StackLayout
            {
                BackgroundColor = background,
                Padding = new Thickness(20, 10),
                Spacing = 0
            };

            picker = new CustomDatePicker
            {
                HeightRequest = 40,
                TextColor = textColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Unlike TopPicker, this sets no Aspect and attaches no tap handler, and its Title
            // parameter is not read.
            Image imageArrow = new Image
            {
                Source = background == Styles.Colors.DarkColor ? "ic_menu_categorias_blanco.png" : "ic_menu_categoria_gris.png"
            };

            StackLayout holder = Tools.GroupLayout(picker, null, imageArrow);

            container.Children.Add(holder);

            return container;
        }

        /// <summary>
        /// The message shown for a failed call: the "mensaje" of the server's JSON error body, or the
        /// generic error when there is no response (the request failed or was cancelled) or its body
        /// holds no such message.
        /// </summary>
        public static string ErrorMessage<T>(this GenericResponse<T> response)
        {
            try
            {
                // A null response or message becomes an empty string, which deserialises to null
                // and falls through to the generic text. A body that is not a flat JSON object of
                // strings throws JsonException, which is caught.
                var values = JsonConvert.DeserializeObject<Dictionary<string, string>>(response?.Message ?? string.Empty);
                if (values != null && values.TryGetValue("mensaje", out var message))
                    return message;
            }
            catch (JsonException)
            {
            }
            // Reached for a null or empty body, unparsable JSON, or an object with no "mensaje"
            // key.
            return AppResources.ErrorOcurred;
        }
    }
}
