/*
 * Generic class with only an empty constructor; it holds no state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace eGuardScanner
{
    public class SelectMultipleBasePage<T>
    {
        public SelectMultipleBasePage()
        {
           
        }

    }
}
