/*
 * Image cropping surface for choosing a contact head picture. Assigning SourceImage shows the
 * image, downscaled into a thumbnail when it is larger than the control, and places one square
 * selection item in the middle of it. While painting, the area outside the selection is tinted
 * with ExcludeColor. HeadImage cuts the selected square out of the image that is shown, and
 * CurrentDisplayState saves and restores scroll position and selection bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WUL.Diagrams;
using WUL.Forms;
using System.ComponentModel;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using System.Drawing.Imaging;

namespace IxtaDor.DeviceRes.Information.Contact {
    public class WSHeadPicPage : DiagramContainer {
        /// <summary>
        /// Upper bound, in diagram units, for the side of the initial square selection.
        /// </summary>
        private const int RectWidth = 156;
        private Image sourceImage;
        /// <summary>
        /// Set only when the source had to be downscaled, and null when the source fits the
        /// control.
        /// </summary>
        private Image sourceThumbnailImage;
        private Size _headSize;
        private DiagramItem rectItem;
        private Color _excludeColor;
        /// <summary>
        /// Ratio from source pixels to displayed size: 1 when the image fits, below 1 after
        /// downscaling.
        /// </summary>
        private double zoomRate;
        private Image drawImage;   //真正渲染的图片，用于实现预缩放

        /// <summary>
        /// Snapshot of scroll position, zoom and selection bounds; SelectRect is stored multiplied
        /// by the zoom in effect when it was taken.
        /// </summary>
        public class DisplayStateParams {
            private Point scrollPosition;
            private Single zoom;

            public RectangleF SelectRect;
            public Object Tag;

            public DisplayStateParams() {
            }

            public DisplayStateParams( Point pScrollPosition, Single pZoom ) {
                this.scrollPosition = pScrollPosition;
                this.zoom = pZoom;
            }

            /// <summary>
            /// AutoScrollPosition reads back negative offsets but is set with positive ones, so the
            /// absolute values allow the stored point to be applied directly.
            /// </summary>
            public Point ScrollPosition { get { return new Point( Math.Abs( scrollPosition.X ), Math.Abs( scrollPosition.Y ) ); } }
            public float Zoom { get { return this.zoom; } }
        }

        public WSHeadPicPage() {
            FillColor = Color.Gray;
            this.Designing = true;
            this.AutoFit = false;
            this.MultiSelect = false;
            this.MultiHandlable = true;
            this.OutRangable = false;
            this.ScrollBars = GScrollBars.None;
            // Only checked for emptiness in HeadImage; the crop size comes from the selection
            // item, not from this value.
            _headSize = new Size( 72, 72 );
            // Alpha 50 gives a translucent blue tint over the area outside the selection.
            _excludeColor = Color.FromArgb( 50, 0, 0, 255 );
        }

        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public Image SourceImage {
            get { return this.sourceImage; }
            set {
                try {
                    Zoom = 1F;
                    sourceImage = value;
                    sourceThumbnailImage = null;
                    if ( sourceImage != null ) {
                        // An image that fits inside the control is shown at its own size with
                        // zoomRate 1 and no thumbnail.
                        if ( sourceImage.Width <= Width && sourceImage.Height <= Height ) {
                            DiagramSize = new Size( sourceImage.Width, sourceImage.Height );
                            zoomRate = 1;
                        } else {
                            // The smaller of the two ratios keeps the whole image visible. In a
                            // 300x200 control a 600x800 image gives 0.5 and 0.25, so zoomRate is
                            // 0.25 and DiagramSize is 150x200.
                            double hRate = ( double )Width / ( double )sourceImage.Width;
                            double vRate = ( double )Height / ( double )sourceImage.Height;
                            zoomRate = Math.Min( hRate, vRate );
                            DiagramSize = new Size( ( int )( sourceImage.Width * zoomRate ), ( int )( sourceImage.Height * zoomRate ) );

                            // The thumbnail keeps the source pixel format and is drawn with
                            // high-quality interpolation; it is what gets painted and cropped
                            // afterwards.
                            Bitmap bmp = new Bitmap( DiagramSize.Width, DiagramSize.Height, sourceImage.PixelFormat );
                            Graphics g = Graphics.FromImage( bmp );
                            g.InterpolationMode = InterpolationMode.High;
                            g.DrawImage( sourceImage, new Rectangle( 0, 0, DiagramSize.Width, DiagramSize.Height ) );
                            g.Dispose();
                            sourceThumbnailImage = bmp;
                        }
                    }
                    // The selection is placed after DiagramSize is updated, because its size and
                    // position come from DrawRectangle; a null image removes it.
                    ShowSelectRect( sourceImage != null );
                    drawImage = sourceThumbnailImage ?? sourceImage;
                } catch ( OutOfMemoryException ex ) {
                    throw ex;
                }
                Invalidate();
            }
        }

        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public Image HeadImage {
            // Returns null until an image and a selection exist. The result is a new Bitmap, and
            // the source must be a Bitmap or the cast throws.
            get {
                if ( sourceImage != null && !_headSize.IsEmpty && rectItem != null ) {
                    double x = rectItem.Left / zoomRate;
                    double y = rectItem.Top / zoomRate;
                    double width = rectItem.Width / zoomRate;
                    double height = rectItem.Height / zoomRate;
                    Bitmap bitmap;
                    var rect = new RectangleF( ( float )x, ( float )y, ( float )width, ( float )height );
                    // When no thumbnail exists zoomRate is 1, so the computed rectangle equals the
                    // selection bounds in source pixels.
                    if ( this.sourceThumbnailImage == null ) {
                        bitmap = ( ( Bitmap )sourceImage ).Clone( rect, System.Drawing.Imaging.PixelFormat.Undefined );
                    } else {
                        // With a thumbnail, the selection coordinates are already thumbnail
                        // pixels, so the crop has the displayed resolution rather than the source
                        // resolution.
                        bitmap = ( ( Bitmap )sourceThumbnailImage ).Clone( new RectangleF( ( PointF )rectItem.Location, rectItem.Size ), System.Drawing.Imaging.PixelFormat.Undefined );
                    }
                    return bitmap;
                }
                return null;
            }
        }

        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public DisplayStateParams CurrentDisplayState {
            get {
                // Selection bounds are multiplied by Zoom here and divided by Zoom in the setter,
                // so that a saved state can be restored.
                return new DisplayStateParams( this.AutoScrollPosition, Zoom ) {
                    SelectRect = this.rectItem != null ? new
                                   RectangleF( rectItem.Left * Zoom,
                                                      rectItem.Top * Zoom,
                                                     rectItem.Width * Zoom,
                                                     rectItem.Height * Zoom ) : RectangleF.Empty
                };
            }
            set {
                // A null state is ignored. A non-positive zoom is not applied, and the selection
                // is restored only when both stored dimensions are positive and a selection
                // exists.
                if ( value != null ) {
                    if ( value.Zoom > 0 ) {
                        Zoom = value.Zoom;
                    }
                    this.AutoScrollPosition = value.ScrollPosition;
                    if ( this.rectItem != null && value.SelectRect.Width > 0 && value.SelectRect.Height > 0 ) {
                        this.rectItem.Bounds = new RectangleF( value.SelectRect.Left / Zoom, value.SelectRect.Top / Zoom, value.SelectRect.Width / Zoom, value.SelectRect.Height / Zoom );
                    }
                }
            }
        }

        /// <summary>
        /// 头像区域外部的覆盖色
        /// </summary>
        [Category( "WUL" ), DefaultValue( typeof( Color ), "50, 0, 0, 255" ), Description( "头像区域外部的覆盖色" )]
        public Color ExcludeColor {
            get { return _excludeColor; }
            set {
                _excludeColor = value;
                Invalidate();
            }
        }

        [DefaultValue( typeof( Color ), "Gray" )]
        public new Color FillColor {
            get {
                return base.FillColor;
            }
            set {
                base.FillColor = value;
            }
        }

        [DefaultValue( typeof( Color ), "White" )]
        public override Color BackColor {
            get {
                return base.BackColor;
            }
            set {
                base.BackColor = value;
            }
        }

        [Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public new float Zoom {
            get {
                return base.Zoom;
            }
            set {
            }
        }

        /// <summary>
        /// The image is drawn first. Clipping then excludes the selection, so the following fill
        /// tints only the area around it, and the saved graphics state removes that clip again.
        /// </summary>
        protected override void PaintBackground( DiagramPaintEventArgs args ) {
            base.PaintBackground( args );
            if ( sourceImage != null ) {
                args.Graphics.DrawImage( drawImage, DrawRectangle );
                GraphicsState graphicsState = args.Graphics.Save();
                try {
                    // When an image is set, SourceImage has already created rectItem, so its
                    // bounds are available here.
                    Region region = new Region( rectItem.Bounds );
                    args.Graphics.ExcludeClip( region );
                    region.Dispose();

                    // While the selection is not selected, a frame one pixel wide, converted to
                    // diagram units, is drawn just outside it so that it stays visible.
                    if ( !rectItem.Selected ) {
                        using ( Pen pen = new Pen( SelectedFrameColor ) ) {
                            pen.Width = DiagramFromPixel( 1F );
                            args.Graphics.DrawRectangle( pen, rectItem.Left - 1, rectItem.Top - 1, rectItem.Width + 1, rectItem.Height + 1 );
                        }
                    }

                    using ( SolidBrush brush = new SolidBrush( _excludeColor ) ) {
                        args.Graphics.FillRectangle( brush, DrawRectangle );
                    }
                } catch {
                } finally {
                    args.Graphics.Restore( graphicsState );
                }
            }
        }

        /// <summary>
        /// When shown, creates the square selection item once and then re-centres it on every call;
        /// when hidden, clears all diagram items and disposes it.
        /// </summary>
        private void ShowSelectRect( bool isShow ) {
            if ( isShow ) {
                if ( this.rectItem == null ) {
                    this.rectItem = new DiagramItem();
                    this.rectItem.Selected = true;
                    this.rectItem.Rotatable = false;
                    this.rectItem.KeepRatio = true;
                    this.rectItem.Resizable = true;
                    this.rectItem.MinimumSize = new SizeF( 10, 10 );
                    this.Items.Add( this.rectItem );
                }
                // The side is the smallest of 156 and the drawn width and height. For a 150x200
                // drawing area the side is 150 and the square sits at (0, 25).
                int width = Math.Min( RectWidth, Math.Min( DrawRectangle.Width, DrawRectangle.Height ) );
                this.rectItem.Size = new SizeF( width, width );
                int x = ( DrawRectangle.Width - width ) / 2;
                int y = ( DrawRectangle.Height - width ) / 2;
                this.rectItem.Location = new PointFx( x, y );
            } else {
                if ( this.rectItem != null ) {
                    // Clears every item in the diagram, not only the selection.
                    this.Items.Clear();
                    this.rectItem.Dispose();
                    this.rectItem = null;
                }
            }
        }
    }
}
