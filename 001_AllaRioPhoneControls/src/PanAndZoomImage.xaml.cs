using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace AllaRio.PhoneControls
{
    public partial class PanAndZoomImage : UserControl
    {
        /// <summary>
        /// Stays within 1..MAX_IMAGE_ZOOM because IsScaleValid rejects any step outside it. Drags
        /// only pan while this is not 1.
        /// </summary>
        double TotalImageScale = 1d;
        /// <summary>
        /// Translate offset of the scaled image. UpdateImagePosition keeps it between ActualSize -
        /// ActualSize * scale and 0 on each axis, so the image always covers its area. For example,
        /// width 400 at scale 2 gives X in [-400, 0].
        /// </summary>
        Point ImagePosition = new Point(0d, 0d);
        const double MAX_IMAGE_ZOOM = 5.0;
        Point _oldFinger1;
        Point _oldFinger2;
        double _oldScaleFactor;

        ScrollViewer _scrollViewer;
        /// <summary>
        /// Optional. When set, its vertical scroll bar is disabled while a zoomed image is dragged,
        /// so the host does not scroll with the drag. It is set back to Auto when the drag
        /// completes.
        /// </summary>
        public ScrollViewer ScollViewer
        {
            get { return _scrollViewer; }
            set { _scrollViewer = value; }
        }
        public PanAndZoomImage()
        {
            InitializeComponent();
        }

        private void OnDragStarted(object sender, DragStartedGestureEventArgs e)
        {
            // An unzoomed image has nothing to pan, so the drag is marked handled and the image is
            // left alone.
            if (TotalImageScale != 1d && ScollViewer != null)
            {
                _img.Opacity = 0.4;
                ScollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
            else
            {
                e.Handled = true;
            }
            
        }

        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (TotalImageScale != 1d)
            {
                // Update the image position with deltas applied
                Point delta = new Point(e.HorizontalChange, e.VerticalChange);
                // An out-of-bounds delta is dropped whole rather than clamped, so that step leaves
                // the image where it was.
                if (IsDragValid(1.0, delta))
                    UpdateImagePosition(delta);
            }
            else
            {
                e.Handled = true;
            }
        }

        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            _img.Opacity = 1;
            if (ScollViewer != null)
            {
                _scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
        }

        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            _img.Opacity = 0.4;
            // Get the relative finger coordinates to the image
            _oldFinger1 = e.GetPosition(_img, 0);
            _oldFinger2 = e.GetPosition(_img, 1);

            // Reset the old delta ratio
            _oldScaleFactor = 1;
        }

        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            _img.Opacity = 0.4;
            // Get the scale factor, consider the last delta ratio
            double scaleFactor = e.DistanceRatio / _oldScaleFactor;
            // _oldScaleFactor is not updated on a rejected step, so the next factor is still
            // measured from the last accepted ratio.
            if (!IsScaleValid(scaleFactor))
                // Prohibit zoom in/out so the image keeps its size within the viewing area
                return;

            // Get the relative finger coordinates to the image
            Point currentFinger1 = e.GetPosition(_img, 0);
            Point currentFinger2 = e.GetPosition(_img, 1);

            // Calculate the image deltas, so we can apply it to the position
            // Consider the image and finger positions to make the image intuitively appears underneath the finger
            Point delta = GetTranslationDelta(
                currentFinger1,
                currentFinger2,
                _oldFinger1,
                _oldFinger2,
                ImagePosition,
                scaleFactor);

            // Commit the current finger points
            _oldFinger1 = currentFinger1;
            _oldFinger2 = currentFinger2;
            _oldScaleFactor = e.DistanceRatio;

            // Update the image with the new scale and position
            UpdateImageScale(scaleFactor);
            UpdateImagePosition(delta);
        }

        private void OnPinchCompleted(object sender, PinchGestureEventArgs e)
        {
            _img.Opacity = 1;
        }

        private void OnDoubleTap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            ResetImagePosition();
        }

        /// <summary>
        /// Each finger's offset to the image origin is scaled and re-anchored at the finger's new
        /// spot, and the two results are averaged. For example, position (0,0), a finger at
        /// (100,100) both times and factor 2 give (-100,-100), which keeps the point under the
        /// finger fixed.
        /// </summary>
        private Point GetTranslationDelta(
            Point currentFinger1,
            Point currentFinger2,
            Point oldFinger1,
            Point oldFinger2,
            Point currentPosition, double scaleFactor)
        {
            // Adjust the position with the fingers delta (new and old), so the image appears to be under the fingers
            Point finger1 = new Point(
                currentFinger1.X + (currentPosition.X - oldFinger1.X) * scaleFactor,
                currentFinger1.Y + (currentPosition.Y - oldFinger1.Y) * scaleFactor);

            Point finger2 = new Point(
                currentFinger2.X + (currentPosition.X - oldFinger2.X) * scaleFactor,
                currentFinger2.Y + (currentPosition.Y - oldFinger2.Y) * scaleFactor);

            // Get the new center point
            Point newPosition = new Point((finger1.X + finger2.X) / 2, (finger1.Y + finger2.Y) / 2);

            // Get the translation delta
            Point translationDelta = new Point(newPosition.X - currentPosition.X, newPosition.Y - currentPosition.Y);
            return translationDelta;
        }

        private void UpdateImageScale(double scaleFactor)
        {
            // Update the image with the new scale
            TotalImageScale *= scaleFactor;
            ApplyScale();
        }

        private void ApplyScale()
        {
            // Use transforms instead of LayoutTransform
            // so the ActualWidth and ActualHeight properties reflect the old size during manipulation
            // this is useful for calculations and more smooth experience
            // It doesn't affect the layout and visual experience
            // http://stackoverflow.com/questions/8514783/using-rendertransform-compositetransform-in-silverlight
            ((CompositeTransform)_img.RenderTransform).ScaleX = TotalImageScale;
            ((CompositeTransform)_img.RenderTransform).ScaleY = TotalImageScale;
        }

        private void UpdateImagePosition(Point delta)
        {
            // Update the image with the new position
            Point newPosition = new Point(ImagePosition.X + delta.X, ImagePosition.Y + delta.Y);
            // The offset never goes positive, so the left and top edges never move into view.
            if (newPosition.X > 0)
                newPosition.X = 0;
            if (newPosition.Y > 0)
                newPosition.Y = 0;

            // The scaled right and bottom edges may not move inside the area. For example, width
            // 400 at scale 2 clamps X to no less than -400.
            if ((_img.ActualWidth * TotalImageScale) + newPosition.X < _img.ActualWidth)
                newPosition.X = _img.ActualWidth - (_img.ActualWidth * TotalImageScale);

            if ((_img.ActualHeight * TotalImageScale) + newPosition.Y < _img.ActualHeight)
                newPosition.Y = _img.ActualHeight - (_img.ActualHeight * TotalImageScale);

            ImagePosition = newPosition;
            ApplyPosition();
        }

        private void ApplyPosition()
        {
            // Use transforms instead of LayoutTransform
            // so the ActualWidth and ActualHeight properties reflect the old size during manipulation
            // this is useful for calculations and more smooth experience
            // It doesn't affect the layout and visual experience
            // http://stackoverflow.com/questions/8514783/using-rendertransform-compositetransform-in-silverlight
            ((CompositeTransform)_img.RenderTransform).TranslateX = ImagePosition.X;
            ((CompositeTransform)_img.RenderTransform).TranslateY = ImagePosition.Y;
        }

        /// <summary>
        /// Double tap returns to scale 1 at the origin, the only state in which drags are ignored.
        /// </summary>
        private void ResetImagePosition()
        {
            TotalImageScale = 1;
            ImagePosition = new Point(0, 0);
            ApplyScale();
            ApplyPosition();
        }

        // Assure the image stays in its area after the drag
        private bool IsDragValid(double scaleDelta, Point translateDelta)
        {
            if (ImagePosition.X + translateDelta.X > 0 || ImagePosition.Y + translateDelta.Y > 0)
                return false;

            // OnDragDelta passes 1.0 as scaleDelta, so only the current scale counts here.
            if ((_img.ActualWidth * TotalImageScale * scaleDelta) + (ImagePosition.X + translateDelta.X) < _img.ActualWidth)
                return false;

            if ((_img.ActualHeight * TotalImageScale * scaleDelta) + (ImagePosition.Y + translateDelta.Y) < _img.ActualHeight)
                return false;

            return true;
        }

        // Constraint the zoom in and zoom out
        private bool IsScaleValid(double scaleDelta)
        {

            // Both limits are inclusive: a total of exactly 1 or MAX_IMAGE_ZOOM is allowed.
            if ((TotalImageScale * scaleDelta) < 1 || (TotalImageScale * scaleDelta) > MAX_IMAGE_ZOOM)
                return false;

            return true;
        }

        /// <summary>
        /// A new source keeps the current zoom and offset.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                return _img.Source;
            }
            set
            {
                _img.Source = value;
            }
        }
    }
}
