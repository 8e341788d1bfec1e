using Garledor.Core.Attributes;
using Garledor.UI.Controls;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garledor.UI.Pages
{
    public abstract class DetailPage<T> : BasePage where T : new()
    {
        private T data;

        protected T Data
        {
            get { return data; }
            set { data = value; }
        }

        ServiceAttribute Attr;
        bool isId = false; // Flag id carga por atributo o por constructor
        object paramRef;
        bool dataLoaded;

        protected DetailPage(T instance)
        {
            paramRef = instance;
        }

        protected DetailPage(string id)
        {
            paramRef = id;
        }

        protected override void OnAppearing()
        {
            // The attribute is matched by simple type name, so any class named ServiceAttribute in
            // another namespace also switches loading to the by-id path.
            var attr = GetType().GetTypeInfo().GetCustomAttributes().ToList();

            if (attr.Any(p => p.GetType().Name == "ServiceAttribute"))
            {
                Attribute att = attr.First(p => p.GetType().Name == "ServiceAttribute");
                isId = true;
                Attr = (ServiceAttribute)att;
            }

            base.OnAppearing();

            // The load and binding below run only once, so Data is set to a fresh T only then and
            // keeps what was loaded when the page appears again.
            if (!dataLoaded)
            {
                Data = new T();
                dataLoaded = true;
                // Fire-and-forget: the page does not wait for loading, and exceptions from it are
                // not observed here.
                StartAsync().
               ConfigureAwait(false);
            }
        }

        private async Task StartAsync()
        {
            bool isCompleted = false;

            // Only a read that ran to completion is bound; a faulted one leaves the page unbound.
            await ReadData(paramRef).ContinueWith(a => { isCompleted = a.Status == TaskStatus.RanToCompletion; }); // Solo puedo hacer Binding después de leer datos

            if(isCompleted)
            { 
                // Binding must wait until data is read, so that controls read the loaded record.
                BindingContext = data;
                BindData();
            }
        }

        private void BindData()
        {
            // Obtengo los miembros de la clase
            foreach (var item in GetType().GetRuntimeFields())
            {
                // Nombre empieza con model
                if (item.Name.Length > 5 && item.Name.Substring(0, 5) == "model")
                {
                    // Get binding por control
                    BindableProperty bindProp = GetTargetProperty(item.FieldType);

                    // Si el control es válido
                    if (bindProp != null)
                    {
                        //elimina model de la prop y el binding al control y propiedad del formato model + propiedad
                        string prop = item.Name.Substring(5);

                        View instance = item.GetValue(this) as View;

                        if (instance != null)
                            instance.SetBinding(bindProp, prop, BindingMode.TwoWay);
                    }
                }
            }

        }

        private BindableProperty GetTargetProperty(Type controlType)
        {
            if (controlType == typeof(Entry))
                return Entry.TextProperty;
            else if (controlType == typeof(Label))
                return Label.TextProperty;
            else if (controlType == typeof(Switch))
                return Switch.IsToggledProperty;
            else if (controlType == typeof(TimePicker))
                return TimePicker.TimeProperty;
            else if (controlType == typeof(DatePicker))
                return DatePicker.DateProperty;
            else if (controlType == typeof(Editor))
                return Editor.TextProperty;
            else if (controlType == typeof(Image))
                return Image.SourceProperty;
            else if (controlType == typeof(CustomLabel))
                return CustomLabel.TextProperty;

            return null;
        }

        /// <summary>
        /// Carga los datos por el servicio del atributo o a partir del objeto recibido
        /// </summary>
        protected async Task<T> ReadData(object refObj)
        {
            // The by-id path builds the service through its first declared constructor with no
            // arguments. It then calls Attr.Method, which must take one string and return Task<T>.
            if (isId)
            {
                //Carga por servicio a partir de la referencia recibida, casteo a string
                string id = refObj as string;

                //Obtención de servicio por reflection
                var instance = Attr.Service.GetTypeInfo().DeclaredConstructors.FirstOrDefault().Invoke(null);
                data = await (Task<T>)instance.GetType()
                    .GetRuntimeMethod(Attr.Method, new[] { typeof(string) })
                    .Invoke(instance, new object[] { id });

                return data;
            }

            else // No hay referencia, vino objeto completo
            {
                // Without a service attribute, paramRef must be a T. A string id passed here makes
                // the cast throw.
                data = (T)refObj;
                return data;
            }
        }

    }
}
