using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace GalveVia_Controls
{
    /*
 This can either be used directly with the designer, or through inheritance.
 To use with the designer, just place a normal control on a form using the
 control designer, then modify the code (or compile the library by running
 this code by itself) and recompile it. You should see the new control in your
 toolbox at the top of the list.  The control can now be dragged and dropped
 just like a normal control. You can also set a property which determines
 whether or not the drag and drop behavior is enabled.

 Alternatley, you can use inheritance to create your own draggable controls.
 You can promote a normal control through the use of inheritance by changing
 the class declaration "public class DraggableControl : Control"
 to "public class DraggableControl : <your control type here>."  All of the 
 functionality is implemented with the OnMouse* event handlers, so just inherit
 from this object and you should be good to go.
     */
    public class DraggableControl : Control
    {
        #region Member Variables

        private Point _lastPos;
        /// <summary>
        /// Matches [DefaultValue(true)] on Movable, so the designer does not write the default out.
        /// </summary>
        private bool _movable = true;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Contructs a new DraggableControl.
        /// </summary>
        public DraggableControl()
        {
            this.Cursor = Cursors.Hand;
        }


        #endregion

        #region Event Methods

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (_movable)
            {
                // The grab point, in the control's own client coordinates.
                _lastPos = e.Location;
                this.Cursor = Cursors.SizeAll;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (_movable)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // _lastPos is set on any button press, but only a left drag moves the control.
            if (_movable && e.Button == MouseButtons.Left)
            {
                // The control moves with the pointer, so the pointer stays at the grab point
                // relative to it. For example, grabbed at (10,10) and moved to (15,12), Left grows
                // by 5 and Top by 2.
                this.Left = this.Left + (e.Location.X - _lastPos.X);
                this.Top = this.Top + (e.Location.Y - _lastPos.Y);
            }
        }

        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Determines whether or not the control can be moved by the user")]
        public bool Movable
        {
            get { return _movable; }
            set
            {
                // The cursor follows the flag at once, even in mid-drag.
                _movable = value;
                if (_movable)
                {
                    this.Cursor = Cursors.Hand;
                }
                else
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        #endregion
    }
}
