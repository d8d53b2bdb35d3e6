/*
 * Entry subclass that sets a fixed height request of 40.
 */
using Xamarin.Forms;

namespace CalriMex.CustomControls
{
    public class RoundedEntry:Entry
    {
        public RoundedEntry()
        {
            HeightRequest = 40;
        }
    }
}
