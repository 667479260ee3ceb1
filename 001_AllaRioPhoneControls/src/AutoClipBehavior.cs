/*
 * Keeps a FrameworkElement clipped to its own bounds: on each size change, a rectangle matching
 * its new actual width and height becomes its Clip, so anything drawn outside that box is not
 * rendered.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace AllaRio.PhoneControls
{
    public class AutoClipBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.SizeChanged += new SizeChangedEventHandler(AssociatedObject_SizeChanged);
            base.OnAttached();
        }
        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= new SizeChangedEventHandler(AssociatedObject_SizeChanged);
            base.OnDetaching();
        }

        void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var fe = AssociatedObject;
            if (fe != null)
            {
                // A fresh geometry is built on every resize, sized from the element's current
                // ActualWidth and ActualHeight.
                var rc = new RectangleGeometry();
                rc.Rect = new Rect(0, 0, fe.ActualWidth, fe.ActualHeight);
                fe.Clip = rc;
            }
        }
        
    }
}
