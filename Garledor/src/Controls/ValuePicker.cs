/*
 * Picker that shows the keys of a string-keyed dictionary and publishes the chosen key and its
 * value through bindable properties. Assigning Source rebuilds Items from the keys. A later change
 * of SelectedIndex looks up the key at that index and writes Option and Value. So Source has to be
 * set before a selection means anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Garledor.Controls
{
    public class ValuePicker:Picker
    {
        /// <summary>
        /// OneWayToSource: the picker pushes the selected value out to its binding source rather
        /// than reading one in.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create<ValuePicker,dynamic>(p => p.Value, null, BindingMode.OneWayToSource);
        public static readonly BindableProperty OptionProperty = BindableProperty.Create<ValuePicker, string>(p => p.Option, string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty SourceProperty = BindableProperty.Create<ValuePicker, Dictionary<string, dynamic>>(p => p.Source, new Dictionary<string, dynamic>(), BindingMode.TwoWay);

        public dynamic Value
        {
            get
            {
                return GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public string Option
        {
            get { return (string)GetValue(OptionProperty); }
            set { SetValue(OptionProperty, value); }
        }

        public Dictionary<string,dynamic> Source
        {
            get { return (Dictionary<string, dynamic>)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            try
            {
                // Items are refilled with each key in the dictionary's enumeration order, so index
                // i in Items matches keys[i] below.
                if (propertyName == SourceProperty.PropertyName)
                {
                    this.Items.Clear();
                    foreach (var item in Source)
                    {
                        this.Items.Add(item.Key);
                    }
                }

                // Keys are re-read from Source on every selection. With SelectedIndex at -1 or a
                // stale index, keys[SelectedIndex] throws, the catch below discards the exception,
                // and Value and Option keep their old values.
                if (propertyName == SelectedIndexProperty.PropertyName)
                {
                    var keys = Source.Keys.ToArray();
                    var value = Source[keys[this.SelectedIndex]];
                    SetValue(ValueProperty, value);

                    var option = keys[this.SelectedIndex];
                    SetValue(OptionProperty, option);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
