/*
 * Draws a curve of ViewModel.Points over a fixed grid and lets the user drag a knob along it,
 * writing the chosen point back to the view model. Initialize builds the grid from child views:
 * one row per Y label from 90 down to 0 with a horizontal line, then a row of X labels from -20 to
 * 20. OnDraw reads the laid-out positions of the first and last rows to map values to pixels. A
 * Points change flags the knob to snap onto the new curve and redraws. A drag that starts on the
 * knob moves it to the first curve point at or right of the finger, pausing vertical scrolling in
 * a grandparent StoppableMvxRecyclerView meanwhile. ViewModel must be set before attach and draw.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using static Android.Widget.LinearLayout;

namespace Droid.Controls
{
    public class OTCChart : LinearLayout
    {
        private float strokeWidth;
        private View topLine, bottomLine, topLayout, bottomLayout;
        private int yValuesWidth, xValuesHeight;

        private int[] yValues = new int[] {90, 75, 60, 45, 30, 15, 0};
        private int[] xValues = new int[] {-20, -10, 0, 10, 20};

        private PointF knobPosition;
        private Bitmap knobBitmap;
        /// <summary>
        /// True only between a Down on the knob and the following Up or Cancel.
        /// </summary>
        private bool knobHolding;
        /// <summary>
        /// Set when Points changes, so the next draw moves the knob vertically onto the new curve.
        /// </summary>
        private bool resetY;

        /// <summary>
        /// Screen positions of the curve, rebuilt on each draw. A drag can only start once
        /// knobPosition exists, and OnDraw sets that after filling this list, so Move always finds
        /// it filled.
        /// </summary>
        private List<PointF> points;

        public ChartCellModel ViewModel { get; set; }

        public OTCChart(Context context) : base(context)
        {
            Initialize();
        }

        protected OTCChart(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
            Initialize();
        }

        public OTCChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public OTCChart(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;

            // ViewGroups skip OnDraw by default; this turns drawing back on so the curve and knob
            // appear.
            SetWillNotDraw(false);

            knobBitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.trialpoint);
            // Converts dp to pixels: at density 2.0 the label column is 40 px wide and each label
            // row 60 px tall.
            yValuesWidth = (int) (20 * Context.Resources.DisplayMetrics.Density);
            xValuesHeight = (int) (30 * Context.Resources.DisplayMetrics.Density);
            strokeWidth = 1.5f * Context.Resources.DisplayMetrics.Density;

            //Y
            for (var i = 0; i < yValues.Length; i++)
            {
                var row = new LinearLayout(Context)
                {
                    Orientation = Orientation.Horizontal
                };
                row.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
                row.SetHorizontalGravity(GravityFlags.Left);
                row.SetVerticalGravity(GravityFlags.Center);

                var label = new TextView(Context)
                {
                    Text = yValues[i].ToString()
                };
                label.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                label.SetWidth(yValuesWidth);
                label.SetHeight(xValuesHeight);

                var lineHor = new View(Context);
                // The grid line is 1 px tall and fills the row after the label.
                lineHor.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, 1);
                lineHor.SetBackgroundColor(Color.Gray);

                row.AddView(label);
                row.AddView(lineHor);

                AddView(row);

                // The first and last rows are kept because OnDraw measures the 90 and 0 lines from
                // them.
                if (i == 0)
                {
                    topLine = lineHor;
                    topLayout = row;
                }
                else if (i == yValues.Length - 1)
                {
                    bottomLine = lineHor;
                    bottomLayout = row;
                }
            }

            //X
            var xRow = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal
            };
            xRow.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            xRow.SetHorizontalGravity(GravityFlags.End);
            xRow.SetVerticalGravity(GravityFlags.Center);
            // The weights below are 0.5, 1, 1, 1, 0.5, which sum to this 4, so the labels sit at
            // the start, each quarter and the end of the plot width.
            xRow.WeightSum = xValues.Length - 1;

            // An empty spacer as wide as the Y label column, so the X labels line up with the plot
            // area.
            var firstL = new TextView(Context);
            firstL.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            firstL.SetWidth(yValuesWidth);
            firstL.SetHeight(xValuesHeight);
            xRow.AddView(firstL);

            for (var i = 0; i < xValues.Length; i++)
            {
                var label = new TextView(Context);
                label.Text = xValues[i].ToString();

                var weight = 1f;
                if (i == 0)
                {
                    label.Gravity = GravityFlags.Start;
                    weight = 0.5f;
                }
                else if (i == xValues.Length - 1)
                {
                    label.Gravity = GravityFlags.End;
                    weight = 0.5f;
                }
                else
                {
                    label.Gravity = GravityFlags.CenterHorizontal;
                }

                label.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent, weight);
                label.SetHeight(xValuesHeight);

                xRow.AddView(label);
            }

            AddView(xRow);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Only a Points change reacts; other property changes neither snap the knob nor
            // redraw.
            ViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.Points))
                {
                    resetY = true;
                    Invalidate();
                }
            };
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Without points neither curve nor knob is drawn.
            if (ViewModel.Points == null || ViewModel.Points.Count == 0) return;

            points = new List<PointF>();

            //0,0
            var zeroPoint = new PointF(yValuesWidth, bottomLayout.Bottom - bottomLine.Bottom);

            // The plot width is split into 40 steps, one per degree from -20 to 20. Example:
            // canvas 840 px with a 40 px label column gives 800 / 40 = 20 px per step.
            var xDelta = (canvas.Width - yValuesWidth) / 40f;
            // Pixels per unit for the 0–90 value range. Example: if the span works out to 450 px,
            // yDelta is 5 and a value of 30 is drawn 150 px above the origin.
            var yDelta = (bottomLayout.Bottom - topLayout.Top - bottomLine.Bottom - topLine.Top) / 90f;

            var pathToDraw = new Path();
            // Canvas Y grows downward, so a higher value means a smaller Y.
            points.Add(new PointF(zeroPoint.X, zeroPoint.Y - (float) ViewModel.Points[0] * yDelta));
            pathToDraw.MoveTo(zeroPoint.X, zeroPoint.Y - (float) ViewModel.Points[0] * yDelta);

            // Samples 0 through 40, so ViewModel.Points must hold at least 41 values.
            for (var i = 1; i < 41; i++)
            {
                pathToDraw.LineTo(zeroPoint.X + i * xDelta, zeroPoint.Y - (float) ViewModel.Points[i] * yDelta);
                points.Add(new PointF(zeroPoint.X + i * xDelta, zeroPoint.Y - (float) ViewModel.Points[i] * yDelta));
            }

            var paintLine = new Paint();
            paintLine.Color = Context.Resources.GetColor(Resource.Color.darkblue);
            paintLine.StrokeWidth = strokeWidth;
            paintLine.SetStyle(Paint.Style.Stroke);
            canvas.DrawPath(pathToDraw, paintLine);

            // On the first draw the knob starts at the first point. After a Points change it keeps
            // its X and snaps to the first new point at or right of it.
            if (knobPosition == null)
            {
                knobPosition = new PointF(zeroPoint.X, zeroPoint.Y - (float) ViewModel.Points[0] * yDelta);
            }
            else if (resetY)
            {
                resetY = false;
                for (var i = 0; i < points.Count; i++)
                {
                    var p = points[i];
                    if (p.X >= knobPosition.X)
                    {
                        knobPosition = new PointF(p.X, p.Y);
                        break;
                    }
                }
            }

            DrawSlider(canvas);
        }

        private void DrawSlider(Canvas canvas)
        {
            if (knobPosition == null) return;

            var sliderPaint = new Paint();
            sliderPaint.AntiAlias = true;
            sliderPaint.FilterBitmap = true;
            sliderPaint.Dither = true;

            BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.trialpoint);
            // Offset by half the bitmap size so the bitmap is centred on the knob point.
            canvas.DrawBitmap(knobBitmap, knobPosition.X - knobBitmap.Width / 2,
                knobPosition.Y - knobBitmap.Height / 2, sliderPaint);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:

                    // Returning true claims the gesture, so the following Move and Up events come
                    // to this view.
                    if (InCircle(e.GetX(), e.GetY()))
                    {
                        knobHolding = true;
                        // The grandparent recycler is told to stop vertical scrolling so a drag is
                        // not taken over by list scrolling.
                        if (Parent.Parent is StoppableMvxRecyclerView r) r.StopVerticalScroll = true;
                        return true;
                    }

                    break;
                case MotionEventActions.Move:

                    if (knobHolding)
                    {
                        for (var i = 0; i < points.Count; i++)
                        {
                            var p = points[i];

                            // The first point at or right of the finger wins; past the last point
                            // nothing matches and the knob stays. Example: index 25 sets Setpoint
                            // to Points[25] and Temperature to 25 + (-20) = 5.
                            if (p.X >= e.GetX())
                            {
                                knobPosition = new PointF(p.X, p.Y);
                                ViewModel.Setpoint = ViewModel.Points[i];
                                // The index is offset by the first X label, so index 0 maps to -20
                                // and index 40 to 20.
                                ViewModel.Temperature = i + xValues[0];
                                break;
                            }
                        }

                        Invalidate();
                        return true;
                    }

                    break;
                case MotionEventActions.Up:
                    // Every Up ends the drag and lets the grandparent recycler scroll again.
                    knobHolding = false;
                    if (Parent.Parent is StoppableMvxRecyclerView r2) r2.StopVerticalScroll = false;
                    return true;
                case MotionEventActions.Cancel:
                    knobHolding = false;
                    return true;
            }

            return base.OnTouchEvent(e);
        }

        public override bool DispatchDragEvent(DragEvent e)
        {
            return base.DispatchDragEvent(e);
        }

        private bool InCircle(float x, float y)
        {
            // No hit is possible before the bitmap is loaded and the first draw has placed the
            // knob.
            if (knobBitmap == null || knobPosition == null) return false;

            var dx = x - knobPosition.X;
            var dy = y - knobPosition.Y;

            // The hit radius equals the full bitmap width, so with a 40 px wide knob any touch
            // within 40 px of its centre starts a drag.
            return dx * dx + dy * dy <= knobBitmap.Width * knobBitmap.Width;
        }
    }
}
