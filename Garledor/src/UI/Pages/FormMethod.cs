/*
 * HTTP methods a form can submit with: POST or PUT.
 */
namespace Garledor.UI.Pages
{
    public enum FormMethod
    {
        POST, PUT
    }
}
