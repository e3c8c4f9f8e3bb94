/*
 * Declares a callback signature taking the sender and a decimal value.
 */
using System.Windows.Forms;

namespace GalveVia_Controls
{
    public delegate void ValueChangedHandler(object sender, decimal value);
}
