/*
 * Lays out its children as a carousel along a closed belt-shaped track, two circles joined by the
 * two lines tangent to both and tilted along the panel's diagonal, and animates them one slot at a
 * time around it. CreatePositions builds one slot per child in Positions, each a translation and a
 * scale, and GetChildTransformsValsByPos maps a child's index in Children to a slot for the
 * current direction, so the Children order decides both the slot and the drawing order. Children
 * are expected to come through AddChild, because the mapping and animation code relies on the
 * TransformGroup and the "sbToPos" storyboard it sets up. DoSpinAnimation starts or speeds up a
 * loop of single steps, each of which reorders Children, animates every child to its new slot and
 * waits for all storyboards to finish before deciding whether to step again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using System.Threading.Tasks;

namespace GoogleSearchConvBeltPanel
{
    public class AnimConvbeltPanel : Panel
    {
        /// <summary>
        /// Raised when the child whose content is ClickableObject is clicked, with that content and
        /// the translation and scale of the largest slot.
        /// </summary>
        public event EventHandler<ClickableImageClickedEventArgs> ClickableImageClicked;

        /// <summary>
        /// At rest one step lasts ShiftAnimStepDurationInit; speeding up shortens
        /// ShiftAnimStepDurationCurr toward ShiftAnimStepDurationMin, and the step loop keeps
        /// running only while the current duration is below the initial one.
        /// </summary>
        private static TimeSpan ShiftAnimStepDurationInit = TimeSpan.FromSeconds(1.0);
        private TimeSpan ShiftAnimStepDurationCurr = ShiftAnimStepDurationInit;
        private static TimeSpan ShiftAnimStepDurationMin = TimeSpan.FromSeconds(0.05);
        /// <summary>
        /// Set from the start of a step loop until it ends; while set, resizes do not snap children
        /// and DoSpinAnimation retimes the running step instead of starting a new loop.
        /// </summary>
        private bool bOnShiftStepAnimation = false;

        /// <summary>
        /// Set by SingleElementAnimation_Completed once every storyboard of the current step has
        /// finished; recreated by each AnimateChildrenToPos and disposed by WaitForAll.
        /// </summary>
        AutoResetEvent are;

		/// <summary>
		/// Holds the Content of the child currently mapped to the largest slot;
		/// GetChildTransformsValsByPos assigns it, and only a click on the child whose DataContext
		/// equals it raises ClickableImageClicked.
		/// </summary>
		public static readonly DependencyProperty ClickableObjectProperty =
			DependencyProperty.Register("ClickableObject", typeof(object), typeof(AnimConvbeltPanel), 
            new PropertyMetadata(null));
        
        /// <summary>
        /// Slots in path order, rebuilt by CreatePositions; slot indices run up to Children.Count -
        /// 1, so it needs at least that many entries.
        /// </summary>
        public static readonly DependencyProperty PositionsProperty =
            DependencyProperty.Register("Positions", typeof(List<TransformationPosition>), typeof(AnimConvbeltPanel),
            new PropertyMetadata(null));

        /// <summary>
        /// Tilt of the whole track, set by CreatePositions to the angle of the panel's diagonal,
        /// atan(ActualHeight / ActualWidth).
        /// </summary>
        public static readonly DependencyProperty OverallRotationAngleProperty =
            DependencyProperty.Register("OverallRotationAngle", typeof(double), typeof(AnimConvbeltPanel),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Side of one item; CreatePositions turns it into a diagonal of side times √2, which
        /// becomes the extra gap left after the largest slot.
        /// </summary>
        public static readonly DependencyProperty ItemSideLengthProperty =
            DependencyProperty.Register("ItemSideLength", typeof(double), typeof(AnimConvbeltPanel),
            new PropertyMetadata(0.0));

        public AnimConvbeltPanel()
        {
            // Slots depend on ActualWidth and ActualHeight, so they are rebuilt on every resize.
            SizeChanged += new SizeChangedEventHandler(AnimConvbeltPanel_SizeChanged);
        }

        /// <summary>
        /// Direction of the current layout and step loop; only its sign is tested. It decides how
        /// child indices map to slots, so changing it without reordering Children moves children to
        /// other slots.
        /// </summary>
        int CurrAnimationDir = 1;

        /// <summary>
        /// When Manual, each finished step lengthens the step duration by 10%, so a sped-up spin
        /// slows down and stops by itself.
        /// </summary>
        public AnimationSpeeds AnimationSpeedCurr
        {
            get { return _AnimationSpeedCurr; }
            set { _AnimationSpeedCurr = value; }
        }
        AnimationSpeeds _AnimationSpeedCurr;


        public object ClickableObject
        {
            get { return base.GetValue(ClickableObjectProperty); }
            set { base.SetValue(ClickableObjectProperty, value); }
        }         

        public List<TransformationPosition> Positions
        {
            get { return (List<TransformationPosition>)base.GetValue(PositionsProperty); }
            set { base.SetValue(PositionsProperty, value); }
        }

        public double OverallRotationAngle
        {
            get { return (double)base.GetValue(OverallRotationAngleProperty); }
            set { base.SetValue(OverallRotationAngleProperty, value); }
        }

        public double ItemSideLength
        {
            get { return (double)base.GetValue(ItemSideLengthProperty); }
            set { base.SetValue(ItemSideLengthProperty, value); }
        }

        private void AnimConvbeltPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Children.Count > 0)
            {
                CreatePositions(Children.Count);
                // During a step the storyboards drive the transforms, so the new slots only take
                // effect when the next step animates to them.
                if (!bOnShiftStepAnimation)
                {
                    SetPositionBaesdTransformations(CurrAnimationDir);
                }                
            }
        }

        /// <summary>
        /// Count of completed storyboards in the current step, and those storyboards in child
        /// order; DoSpinAnimation reads CurrRunningSBs to retime a step in progress.
        /// </summary>
        int CompAnimCounter = 0;
        List<Storyboard> CurrRunningSBs;

        protected override Size MeasureOverride(Size availableSize)
        {
            // Children are measured with unlimited space so DesiredSize is their natural size; the
            // panel itself asks for no space.
            foreach (UIElement item in Children)
			{
                if(item != null)
				    item.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			}          

            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Every child is arranged at the origin at its natural size; its place on the track
            // comes only from the translation in its RenderTransform, and with
            // RenderTransformOrigin at (0,0) scaling keeps its top-left corner on that point.
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                child.Arrange(new Rect(new Point(0, 0),child.DesiredSize));
            }

            return finalSize;
        }

        /// <summary>
        /// The scale must be Children[0] and the translation Children[1] of the TransformGroup,
        /// because the storyboard property paths and SetPositionBaesdTransformations address them
        /// by those indices. The child is used as a FrameworkElement for its resources and read as
        /// a ContentPresenter by the click and mapping code.
        /// </summary>
        public void AddChild(UIElement child, int total)
        {
            TransformGroup ContTrans = new TransformGroup();
            ScaleTransform ScaTrans = new ScaleTransform();
            TranslateTransform TrTrans = new TranslateTransform();

            ContTrans.Children.Add(ScaTrans);
            ContTrans.Children.Add(TrTrans);

            child.RenderTransform = ContTrans;
            child.RenderTransformOrigin = new Point(0, 0);

            // One storyboard per child with a single key frame each for X, Y, ScaleX and ScaleY,
            // stored under "sbToPos" and reused by every step, which only rewrites key frame
            // values and times; AnimateChildToPos and UpdateNewDuration reach the four animations
            // by index, so their order must stay.
            Storyboard StBo = new Storyboard();

            DoubleAnimationUsingKeyFrames dau = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame dle1 = new EasingDoubleKeyFrame();
            dau.KeyFrames.Add(dle1);
            Storyboard.SetTarget(dau, child);
            Storyboard.SetTargetProperty(dau, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            StBo.Children.Add(dau);            

            DoubleAnimationUsingKeyFrames dau1 = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame dle2 = new EasingDoubleKeyFrame();
            dau1.KeyFrames.Add(dle2);
            Storyboard.SetTarget(dau1, child);
            Storyboard.SetTargetProperty(dau1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            StBo.Children.Add(dau1);

            DoubleAnimationUsingKeyFrames dau2 = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame dle3 = new EasingDoubleKeyFrame();
            dau2.KeyFrames.Add(dle3);
            Storyboard.SetTarget(dau2, child);
            Storyboard.SetTargetProperty(dau2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            StBo.Children.Add(dau2);

            DoubleAnimationUsingKeyFrames dau3 = new DoubleAnimationUsingKeyFrames();
            EasingDoubleKeyFrame dle4 = new EasingDoubleKeyFrame();
            dau3.KeyFrames.Add(dle4);
            Storyboard.SetTarget(dau3, child);
            Storyboard.SetTargetProperty(dau3, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            StBo.Children.Add(dau3);

            (child as FrameworkElement).Resources.Add("sbToPos", StBo);

            child.MouseLeftButtonDown += new MouseButtonEventHandler(child_MouseLeftButtonDown);            
            // Children stay invisible until ShowChildren.
            child.Opacity = 0;
            Children.Add(child);
        }

        void child_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the child showing ClickableObject reacts; the reported position is that of the
            // largest slot.
            if ((sender as FrameworkElement).DataContext == this.ClickableObject)
            {
                if (ClickableImageClicked != null)
                {
                    int indx = Children.IndexOf(sender as UIElement);

                    // In the negative layout the clicked child sits at Children.Count - 2, so
                    // moving up one and mapping with the positive layout lands on the same slot:
                    // for 5 children index 3 becomes 4, and the positive mapping sends 4 to
                    // Positions[1], the largest slot.
                    if (CurrAnimationDir < 0) { indx++; }  

                    double ttX, ttY, scale;
                    GetChildTransformsValsByPos(indx, out ttX, out ttY, out scale, 1);

                    ClickableImageClicked(this, new ClickableImageClickedEventArgs()
                    {
                        Model = (sender as ContentPresenter).Content,
                        TransPos = new TransformationPosition(new Point(ttX, ttY),scale)
                    });
                }
            }
        }

        /// <summary>
        /// The running loop in DoChildrenSingleStepAnim then finds the duration no longer below
        /// ShiftAnimStepDurationInit and stops after the step in progress.
        /// </summary>
        public void StopSpinAnimation()
        {
            ShiftAnimStepDurationCurr = ShiftAnimStepDurationInit;
        }

        public void DoSpinAnimation(int dir)
        {
            //if it's already spinning in this dir increase speed
            if (bOnShiftStepAnimation)
            {
                // Same direction while stepping: the step duration drops to 60% (not below 0.05 s)
                // and the time left in the current step is squeezed.
                if (dir == CurrAnimationDir)
                {
                    // Time left in this step, taken from the elapsed time of the first running
                    // storyboard.
                    TimeSpan ts = ShiftAnimStepDurationCurr.Subtract(CurrRunningSBs[0].GetCurrentTime());

                    ShiftAnimStepDurationCurr = TimeSpan.FromSeconds(Math.Max(
                        ShiftAnimStepDurationCurr.TotalSeconds * 0.6,
                        ShiftAnimStepDurationMin.TotalSeconds));
                    
                    if (ts.TotalMilliseconds <= 0) { return; }

                    // Example: at a 1 s step with 0.4 s elapsed, ts is 0.6 s, the duration becomes
                    // 0.6 s, percentage is 0.6 and the rest of the step is replayed over 0.36 s.
                    double percentage = ShiftAnimStepDurationCurr.TotalMilliseconds / ShiftAnimStepDurationInit.TotalMilliseconds;
                    TimeSpan tsNew = TimeSpan.FromMilliseconds(ts.TotalMilliseconds * percentage);

                    if (CurrRunningSBs.Count != Children.Count) { MessageBox.Show("error"); }
                    
                    foreach (Storyboard sb in CurrRunningSBs)
                    {
                        UpdateNewDuration(sb, tsNew);
                    }      
                }
                else
                {
                    // Opposite direction while stepping: resetting the duration ends the loop
                    // after the current step; the new direction is not started here.
                    ShiftAnimStepDurationCurr = ShiftAnimStepDurationInit;
                }
            }
            else
            {
                bOnShiftStepAnimation = true;
                //rearrange the elements dor animation
                if (dir != CurrAnimationDir)
                {
                    // Switching layouts moves one child so each keeps its slot under the new
                    // mapping. For 5 children the positive order [e,d,c,a,b] puts e,d,c,a,b on
                    // slots 4,3,2,0,1; moving the middle c to the end gives [e,d,a,b,c], which the
                    // negative mapping also sends to 4,3,0,1,2. Going back, the last child is
                    // reinserted at the middle, one later for an even count.
                    if (dir > 0)
                    {
                        bool isEven = Children.Count % 2 == 0;
                        UIElement itemb1 = Children[Children.Count - 1];
                        Children.Remove(itemb1);

                        Children.Insert(Children.Count / 2+(isEven?1:0), itemb1);                        
                    }
                    else
                    {
                        UIElement itemb1 = Children[Children.Count / 2];
                        Children.Remove(itemb1);

                        Children.Add(itemb1);
                    }

                   // Applies the new layout's slots directly before the first step animates from
                   // them.
                   SetPositionBaesdTransformations(dir);

                }

                // Must be stored before stepping, because GetChildTransformsValsByPos uses
                // CurrAnimationDir to pick the ClickableObject child.
                CurrAnimationDir = dir;
                DoChildrenSingleStepAnim(dir);
            }
        }

        /// <summary>
        /// Gives every animation of a running storyboard the new length for both Duration and key
        /// frame time, and restarts it with Begin so the remainder of the step plays over ts.
        /// </summary>
        private void UpdateNewDuration(Storyboard sb, TimeSpan ts)
        {
            lock (new object())
            {
                for (int i = 0; i < sb.Children.Count; i++)
                {
                    sb.Children[i].Duration = ts;
                    ((sb.Children[i] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as EasingDoubleKeyFrame).KeyTime = ts;

                    sb.Begin();
                }
            }       
        }

        /// <summary>
        /// Runs one step and, after all its storyboards finish, runs again while the duration is
        /// below ShiftAnimStepDurationInit. The positive reorder shifts every child one slot down:
        /// with 5 children [e,d,c,a,b] (slots 4,3,2,0,1), moving the middle c to the end and then
        /// the new middle a to the front gives [a,e,d,b,c], mapped to 4,3,2,0,1, so a goes 0→4, b
        /// 1→0, c 2→1, d 3→2 and e 4→3.
        /// </summary>
        private async void DoChildrenSingleStepAnim(int dir)
        {
            // The negative reorder shifts every child one slot up: [e,d,a,b,c] becomes
            // [d,c,e,a,b], so a 0→1, b 1→2, c 2→3, d 3→4, e 4→0; the parity test picks the
            // insertion order that gives the same shift for even counts, e.g. [d,c,a,b] becomes
            // [c,b,d,a].
            if (dir < 0)
            {
                bool isEven = Children.Count % 2 == 0;
                UIElement itemFirst = Children[0];
                Children.Remove(itemFirst);

                UIElement itemLast = Children[Children.Count - 1];
                Children.Remove(itemLast);

                Children.Insert(Children.Count / 2, isEven ? itemFirst : itemLast);
                Children.Insert(Children.Count / 2, isEven ? itemLast : itemFirst);
            }
            else
            {
                UIElement itemMid = Children[Children.Count / 2];
                Children.Remove(itemMid);
                Children.Add(itemMid);

                UIElement itemMid2 = Children[Children.Count / 2];
                Children.Remove(itemMid2);
                Children.Insert(0, itemMid2);
            }

            AnimateChildrenToPos(dir);

            // The blocking wait runs on a worker task so the UI thread stays free to raise the
            // Completed events that release it.
            await TaskEx.Run(() => WaitForAll());

            // Example: after two speed-ups the duration is 0.36 s; Manual steps then run at 0.36,
            // 0.396, 0.436 s and so on until it first reaches 1 s, which ends the loop.
            if (AnimationSpeedCurr == AnimationSpeeds.Manual)
            {
                ShiftAnimStepDurationCurr = TimeSpan.FromSeconds(ShiftAnimStepDurationCurr.TotalSeconds*1.1);
            }

            // In other modes the duration does not change here, so the loop runs until
            // StopSpinAnimation or an opposite-direction call resets it; a loop started at the
            // initial 1 s makes just one step.
            if (ShiftAnimStepDurationCurr < ShiftAnimStepDurationInit)
            {                
                DoChildrenSingleStepAnim(dir);
            }
            else
            {
                // Restores the initial duration and clears the flag so the next DoSpinAnimation
                // starts a new loop.
                ShiftAnimStepDurationCurr = ShiftAnimStepDurationInit;
                bOnShiftStepAnimation = false;
            }         
        }

        /// <summary>
        /// Resets the counter and event that WaitForAll blocks on, then starts one storyboard per
        /// child toward the slot its current index maps to; this must happen before the wait
        /// begins.
        /// </summary>
        private void AnimateChildrenToPos(int dir)
        {
            are = new AutoResetEvent(false);
            CompAnimCounter = 0;
            CurrRunningSBs = new List<Storyboard>();
            for (int i = 0; i < Children.Count; i++)
            {
                Storyboard sb = AnimateChildToPos(Children[i],i,dir);
                CurrRunningSBs.Add(sb);
                sb.Completed += new EventHandler(SingleElementAnimation_Completed);
            }
        }

        /// <summary>
        /// The storyboard is reused on every step, so its handler is removed each time; otherwise
        /// handlers would pile up and one completion would be counted several times.
        /// </summary>
        void SingleElementAnimation_Completed(object sender, EventArgs e)
        {
            (sender as Storyboard).Completed -= new EventHandler(SingleElementAnimation_Completed);
            this.CompAnimCounter++;
            // CurrRunningSBs holds one storyboard per child, so the count reaches Children.Count
            // when the whole step is done.
            if (CompAnimCounter == Children.Count) { are.Set(); }            
        }

        private void WaitForAll()
        {
            // Blocks the worker until the step's storyboards have all completed; the event is then
            // disposed, as each step makes a new one.
            are.WaitOne();
            are.Dispose();
        }

        /// <summary>
        /// Points a child's reusable storyboard at the slot for index pos and starts it over the
        /// current step duration; the returned storyboard is the one DoSpinAnimation may later
        /// retime.
        /// </summary>
        private Storyboard AnimateChildToPos(UIElement child, int pos, int dir)
        {
            double ttX, ttY, scalexy;
            GetChildTransformsValsByPos(pos, out ttX, out ttY, out scalexy,dir);            

            Storyboard StBo = ((child as FrameworkElement).Resources["sbToPos"] as Storyboard);
            
            EasingDoubleKeyFrame edkf = ((StBo.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as EasingDoubleKeyFrame);
            edkf.Value = ttX;

            // Only the child at the last index, drawn on top, is eased: opposite sine modes on X
            // and Y bend its straight-line move into a curve, mirrored with the direction. All
            // others move linearly, which also clears easing left from an earlier step.
            if (pos == Children.Count-1) 
            {
                SineEase see = new SineEase();
                see.EasingMode = (dir < 0) ? EasingMode.EaseOut : EasingMode.EaseIn;
                edkf.EasingFunction = see;
            }
            else
            {
                edkf.EasingFunction = null;
            }

            EasingDoubleKeyFrame edkf1 = ((StBo.Children[1] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as EasingDoubleKeyFrame);
            edkf1.Value = ttY;

            if (pos == Children.Count-1) 
            { 
                SineEase see1 = new SineEase();
                see1.EasingMode = (dir < 0) ? EasingMode.EaseIn : EasingMode.EaseOut;
                edkf1.EasingFunction = see1;
            }
            else
            {
                edkf1.EasingFunction = null;
            }
            
            (((StBo.Children[2] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as EasingDoubleKeyFrame)).Value = scalexy;
            (((StBo.Children[3] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as EasingDoubleKeyFrame)).Value = scalexy;

            // Both the animation's Duration and its key frame time are set to the step length so
            // the move takes the whole step.
            for(int i = 0; i < StBo.Children.Count; i++)
            {
                StBo.Children[i].Duration = ShiftAnimStepDurationCurr;
                ((StBo.Children[i] as DoubleAnimationUsingKeyFrames).KeyFrames[0] as EasingDoubleKeyFrame).KeyTime =
                    ShiftAnimStepDurationCurr;
            }

            StBo.Begin();

            return StBo;
        }

		/// <summary>
		/// This sets the direction and the slots for the current children. Their initial order and
		/// transforms use the layout of that direction.
		/// </summary>
		public void InitNewChildren(int dir, int total)
		{
			// Order matters: slots must exist before the transforms read them, and the reorder
			// must precede SetPositionBaesdTransformations. total becomes the slot count and
			// should equal Children.Count, since slot indices run up to Children.Count - 1.
			CurrAnimationDir = dir;
			CreatePositions(total);
            RearrangeChildrenForLoopOrder(dir);
			SetPositionBaesdTransformations(dir);
		}

        public void ShowChildren()
        {
            foreach(UIElement child in Children)
            {
                child.Opacity = 1;
            }
        }

        /// <summary>
        /// Builds the track from the diagonal length D: a small circle near the start of the
        /// diagonal and a large one near its end, joined by their outer tangent lines, then spreads
        /// NumOfDivisions slots along it. Tangents and arc lengths use radii D/30 and D/6
        /// (SmallStart, LargeStart), while slot points on the arcs are placed at D/8 and D/4
        /// (SmallRadios, LargeRadios).
        /// </summary>
        private void CreatePositions(int NumOfDivisions)
        {
            List<TransformationPosition> positions = new List<TransformationPosition>();

            OverallRotationAngle = Math.Atan(ActualHeight / ActualWidth);
            double HyposDiameter = Math.Pow(Math.Pow(ActualWidth, 2) + Math.Pow(ActualHeight, 2), 0.5);

            double SmallRadios = HyposDiameter / 8;
            double SmallStart = HyposDiameter / 30;

            Point SmallCenter = new Point(SmallRadios + SmallStart, 0);
            double LargeRadios = HyposDiameter / 4;
            double LargeStart = HyposDiameter / 6;

            Point LargeCenter = new Point(HyposDiameter - (SmallRadios+LargeRadios), 0);

            double DistanceBetweenCenters = PointExtentions.Point2PointDistance(LargeCenter, SmallCenter);
            // T is the angle, seen from each center, of the outer tangent points: π+T on top
            // (screen y smaller) and π−T below, on both circles; it stays under π/2 because
            // LargeStart exceeds SmallStart.
            double T = Math.Acos((LargeStart - SmallStart) / DistanceBetweenCenters);

            Point LargeArcTop = new Point(LargeCenter.X + Math.Cos(Math.PI + T) * LargeStart,
                                      LargeCenter.Y + Math.Sin(Math.PI + T) * LargeStart);

            Point LargeArcBottom = new Point(LargeCenter.X + Math.Cos(Math.PI - T) * LargeStart,
                                            LargeCenter.Y + Math.Sin(Math.PI - T) * LargeStart);

            Point SmallArcTop = new Point(SmallCenter.X + Math.Cos(Math.PI + T) * SmallStart,
                                      SmallCenter.Y + Math.Sin(Math.PI + T) * SmallStart);

            Point SmallArcBottom = new Point(SmallCenter.X + Math.Cos(Math.PI - T) * SmallStart,
                                            SmallCenter.Y + Math.Sin(Math.PI - T) * SmallStart);

            double StraightLength = PointExtentions.Point2PointDistance(SmallArcBottom, LargeArcBottom);

           double LargeArcPerimeter = 2 * Math.PI * LargeStart;
           double SmallArcPerimeter = 2 * Math.PI * SmallStart;

           double DiagonalImageSize = ItemSideLength * Math.Pow(2,0.5);

           double FixedMidGapAngleOnLargeArc = DiagonalImageSize / LargeArcPerimeter * 2 * Math.PI;

           
           //circular lenth as arced of angles 
           double LargeArcLength = (2*Math.PI - 2*T) / (2*Math.PI) * LargeArcPerimeter;           
           // The large circle's outer arc spans 2π − 2T and the small circle's spans 2T; the path
           // runs over both and along both tangent lines.
           double SmallArcLength = 2*T / (2*Math.PI) * SmallArcPerimeter;
                       
           double TotalLength = LargeArcLength + SmallArcLength + StraightLength*2;

           // Step spreads the slots over the path minus one item diagonal, which is kept as the
           // gap after the largest slot; AddDivisionPointsExp uses it to size the two halves, then
           // spaces slots quadratically.
           double Step = (TotalLength - DiagonalImageSize) / (NumOfDivisions-1);

           double LargeArcStepAngle = Step / LargeArcPerimeter * 2*Math.PI;
           double SmallArcStepAngle = Step / SmallArcPerimeter * 2*Math.PI;

           AddDivisionPointsExp(Step, SmallCenter, LargeCenter, LargeArcTop, LargeArcBottom, SmallArcTop, SmallArcBottom, SmallRadios,
                            LargeRadios, LargeArcPerimeter, SmallArcPerimeter, StraightLength, LargeArcStepAngle, SmallArcStepAngle, 
                            LargeArcLength, SmallArcLength, T, NumOfDivisions, OverallRotationAngle, FixedMidGapAngleOnLargeArc,
                            DiagonalImageSize, ref positions);

            Positions = positions;
        }

        /// <summary>
        /// Walks the track in two halves. From the leftmost point of the small circle it goes down
        /// across the small arc, the bottom tangent line and the large arc, placing slots 0 to
        /// MidPosition; then it places the rest backwards from the same start point over the top,
        /// at lengths LCO still left before the path closes. Each point goes through
        /// GetRotatedFrom00 with OverallRotationAngle and gets its scale from GetScaleByPos.
        /// </summary>
        private void AddDivisionPointsExp(double StepLength, Point SmallCenter, Point LargeCenter, Point LargeArcTop,
                                        Point LargeArcBottom, Point SmallArcTop, Point SmallArcBottom, double SmallRadios,
                                         double LargeRadios, double LargeCirclePerimeter, double SmallCirclePerimeter, double StraightLength,
                                         double LargeArcStepAngle, double SmallArcStepAngle, double LargeArcLength, double SmallArcLength, double AngleToTangent,
                                         int NumOfDivisions, double OverallRotationAngle, double FixedMidGapAngleOnLargeArc,
                                         double FixedMidLength, ref List<TransformationPosition> positions)
        {
            int PointsCounter = 0;
            // MidPosition is the slot with the largest scale: 1 for 5 or 6 slots, 2 for 7 or 8.
            int MidPosition = NumOfDivisions / 2 - (((NumOfDivisions % 2) != 0) ? 1 : 2);
            // The halves cover MidPosition and NumOfDivisions − MidPosition − 1 steps; with the
            // item diagonal between them they add up to the whole path.
            double LengthToCoverDown = MidPosition * StepLength;
            double LengthToCoverUp = (NumOfDivisions - (MidPosition + 1)) * StepLength;

            double LengthCoverered = 0;
            double CurrAngle;
            Point realPoint;

            // A do-while, so the start point at length 0 is always added.
            do
            {
                CurrAngle = Math.PI - LengthCoverered / SmallCirclePerimeter * 2 * Math.PI;

                realPoint = new Point(SmallCenter.X + Math.Cos(CurrAngle) * SmallRadios,
                                        SmallCenter.Y + Math.Sin(CurrAngle) * SmallRadios);

                positions.Add(new TransformationPosition(
                    (realPoint.GetRotatedFrom00(OverallRotationAngle)),
                    GetScaleByPos(positions.Count, NumOfDivisions, MidPosition)));

                PointsCounter++;
                // Example for 5 slots: MidPosition is 1 and LengthToCoverDown one Step, so lengths
                // are 0 and Step, and the next call returns Step plus the diagonal, which ends the
                // down half.
                LengthCoverered = GetLengthFromStartBottom(PointsCounter, MidPosition, NumOfDivisions, LengthToCoverDown, FixedMidLength);

            } while (LengthCoverered < SmallArcLength / 2);


            // Direction of the bottom tangent line, from SmallArcBottom toward LargeArcBottom.
            double Angle1 = Angle(SmallArcBottom, LargeArcBottom);

            while (LengthCoverered <= SmallArcLength / 2 + StraightLength)
            {             
                realPoint = new Point(SmallArcBottom.X + Math.Cos(Angle1) * (LengthCoverered - SmallArcLength / 2),
                                        SmallArcBottom.Y + Math.Sin(Angle1) * (LengthCoverered - SmallArcLength / 2));

                positions.Add(new TransformationPosition(
                    (realPoint.GetRotatedFrom00(OverallRotationAngle)),
                    GetScaleByPos(positions.Count, NumOfDivisions, MidPosition)));
                                
                PointsCounter++;
                LengthCoverered = GetLengthFromStartBottom(PointsCounter, MidPosition, NumOfDivisions, LengthToCoverDown, FixedMidLength);
            }

            while (LengthCoverered <= LengthToCoverDown)
            {
                double LengthCoverdOnLargeArc = LengthCoverered - SmallArcLength / 2 - StraightLength;
                double CurrAngle1 = LengthCoverdOnLargeArc / LargeCirclePerimeter * 2 * Math.PI;

                // Starts at the bottom tangent point's angle π − T and turns with decreasing angle
                // around the large circle.
                CurrAngle = Math.PI - AngleToTangent - CurrAngle1;

                realPoint = new Point(LargeCenter.X + Math.Cos(CurrAngle) * (LargeRadios),
                                        LargeCenter.Y + Math.Sin(CurrAngle) * (LargeRadios));

                positions.Add(new TransformationPosition(
                    (realPoint.GetRotatedFrom00(OverallRotationAngle)),
                    GetScaleByPos(positions.Count, NumOfDivisions, MidPosition)));

                PointsCounter++;
                LengthCoverered = GetLengthFromStartBottom(PointsCounter, MidPosition, NumOfDivisions, LengthToCoverDown, FixedMidLength);
            }

            // LCO is measured backwards from the closing point; the first up slot, at
            // PointsCounter MidPosition + 1, gets exactly LengthToCoverUp.
            double LCO = LengthToCoverUp;

            while (LCO > SmallArcLength / 2 + StraightLength)
            {
                double LengthCoverdOnLargeArc = LCO - SmallArcLength / 2 - StraightLength;
                // Just past the top line the angle is T − π, the top tangent point; it grows to 0,
                // the far right of the large circle, halfway along the large arc.
                double CurrAngle1 = (LengthCoverdOnLargeArc - LargeArcLength / 2) / LargeCirclePerimeter * 2 * Math.PI;

                CurrAngle = CurrAngle1;

                realPoint = new Point(LargeCenter.X + Math.Cos(CurrAngle) * (LargeRadios),
                                        LargeCenter.Y + Math.Sin(CurrAngle) * (LargeRadios));

                positions.Add(new TransformationPosition(
                    (realPoint.GetRotatedFrom00(OverallRotationAngle)),
                    GetScaleByPos(positions.Count, NumOfDivisions, MidPosition)));

                PointsCounter++;
                // Example for 5 slots: LengthToCoverUp is 3 Step and the lengths left are 3, 1.33
                // and 0.33 Step; at PointsCounter 5 it is 0 and the last loop stops, so exactly 5
                // slots are made, the first up one a diagonal past slot 1.
                LCO = GetLengthFromEndTop(PointsCounter, MidPosition, NumOfDivisions, LengthToCoverUp, FixedMidLength);
            }


            double Angle2 = Angle(SmallArcTop, LargeArcTop);

            // Top tangent line, walked from SmallArcTop toward LargeArcTop by the part of LCO
            // beyond half the small arc.
            while (LCO >= SmallArcLength / 2)
            {                
                realPoint = new Point(SmallArcTop.X + Math.Cos(Angle2) * (LCO - SmallArcLength / 2),
                                        SmallArcTop.Y + Math.Sin(Angle2) * (LCO - SmallArcLength / 2));

                positions.Add(new TransformationPosition(
                    (realPoint.GetRotatedFrom00(OverallRotationAngle)),
                    GetScaleByPos(positions.Count, NumOfDivisions, MidPosition)));

                PointsCounter++;
                LCO = GetLengthFromEndTop(PointsCounter, MidPosition, NumOfDivisions, LengthToCoverUp, FixedMidLength);
            }

            while (LCO > 0)
            {
                double LengthCoverdOnSmallArc = SmallArcLength / 2 - LCO;
                double CurrAngle1 = LengthCoverdOnSmallArc / SmallCirclePerimeter * 2 * Math.PI;

                // The angle runs from π + T at the top tangent point back to π as LCO reaches 0,
                // the start point, which is not added again.
                CurrAngle = Math.PI + AngleToTangent - CurrAngle1;

                realPoint = new Point(SmallCenter.X + Math.Cos(CurrAngle) * (SmallRadios),
                                        SmallCenter.Y + Math.Sin(CurrAngle) * (SmallRadios));

                positions.Add(new TransformationPosition(
                   (realPoint.GetRotatedFrom00(OverallRotationAngle)),
                   GetScaleByPos(positions.Count, NumOfDivisions, MidPosition)));

                PointsCounter++;
                LCO = GetLengthFromEndTop(PointsCounter, MidPosition, NumOfDivisions, LengthToCoverUp, FixedMidLength);
            }
        }

        /// <summary>
        /// Squares PointsCounter / MidPosition, so slots crowd near the start and spread toward the
        /// largest slot, and the slot after it is pushed one item diagonal further. Example:
        /// MidPosition 2 and LengthToCoverDown 2 Step give 0, 0.5 Step, 2 Step, then 2 Step plus
        /// the diagonal.
        /// </summary>
        private double GetLengthFromStartBottom(int PointsCounter, int MidPosition, int NumOfDivisions,
                                                double LengthToCoverDown, double FixedMidLength)
        {
            double InterpolationPower = 2.0;
            if (PointsCounter == (MidPosition + 1))
            {
                return LengthToCoverDown + FixedMidLength;
            }
            else
            {
                return (Math.Pow(((double)PointsCounter / MidPosition), InterpolationPower) * LengthToCoverDown);
            }
        }

        /// <summary>
        /// Mirror for the up half: the fraction of slots left, squared, times LengthToCover,
        /// falling to 0 when PointsCounter reaches NumOfDivisions.
        /// </summary>
        private double GetLengthFromEndTop(int PointsCounter, int MidPosition, int NumOfDivisions,
                                                double LengthToCover, double FixedMidLength)
        {            
            double InterpolationPower = 2.0;
            int RealLength = NumOfDivisions-(MidPosition + 1);
            double Percentage = (double)(NumOfDivisions - PointsCounter) / RealLength;
            return Math.Pow(Percentage, InterpolationPower) * LengthToCover;
        }

        double MinScale = 0.2;
        double MaxScale = 1.0;

        /// <summary>
        /// Rises with the square of the ratio before the largest slot and falls with the fourth
        /// power after it, so slots shrink faster past the peak. Example for 6 slots, MidPosition
        /// 1: 0.2, 1.0, then (3/4)^4 gives 0.45, (2/4)^4 gives 0.25, then about 0.2 twice.
        /// </summary>
        private double GetScaleByPos(int pos, int total, int midpos)
        {                  
            int tmp_pow;
            int tmp_pos =0;
            int tmp_midpos = 0;

            double FactRange = MaxScale - MinScale;

            if (pos <= midpos)
            {
                tmp_pow = 2;
                tmp_pos = pos;
                tmp_midpos = midpos;
            }
            else
            {
                tmp_pow = 4;
                tmp_pos = total - pos - 1;
                tmp_midpos = total - midpos - 1;
            }

            double RealValue = Math.Pow((double)tmp_pos / tmp_midpos, tmp_pow);

            return MinScale + RealValue * FactRange;
        }

        /// <summary>
        /// Moves children from the end to the front so that, under the direction's mapping, the
        /// child at index k beforehand lands on Positions[k]. For [a,b,c,d,e] the positive case
        /// moves three and gives [e,d,c,a,b], mapped to slots 4,3,2,0,1; the negative case moves
        /// two and gives [e,d,a,b,c], mapped to 4,3,0,1,2.
        /// </summary>
        private void RearrangeChildrenForLoopOrder(int dir)
        {
            if (dir < 0)
            {
                for (int i = 0; i < (Children.Count / 2); i++)
                {
                    UIElement itemb = Children[Children.Count - 1];
                    Children.RemoveAt(Children.Count - 1);

                    Children.Insert(i, itemb);
                }
            }
            else
            {
                for (int i = 0; i < (Children.Count / 2 + 1); i++)
                {
                    UIElement itemb = Children[Children.Count - 1];
                    Children.RemoveAt(Children.Count - 1);

                    Children.Insert(i, itemb);
                }
            }
        }

        /// <summary>
        /// Places each child directly on its slot without animation, through the transforms made by
        /// AddChild.
        /// </summary>
        private void SetPositionBaesdTransformations(int dir)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];

                TransformGroup TrGe = child.RenderTransform as TransformGroup;
                ScaleTransform ScaTr = TrGe.Children[0] as ScaleTransform;
                TranslateTransform TrTr = TrGe.Children[1] as TranslateTransform;

                double ttX, ttY, scalexy;
                GetChildTransformsValsByPos(i, out ttX, out ttY, out scalexy, dir);

                TrTr.X = ttX;
                TrTr.Y = ttY;

                ScaTr.ScaleX = scalexy;
                ScaTr.ScaleY = scalexy;
            }
        }

        /// <summary>
        /// The first Count/2 + 1 indices (Count/2 when negative) take the highest slots in reverse,
        /// from Count − 1 down, and the rest take slots from 0. For 5 children, positive index 4
        /// gives 4 − 3 = slot 1 and negative index 3 gives 3 − 2 = slot 1, both MidPosition.
        /// </summary>
        private void GetChildTransformsValsByPos(int pos, out double ttX, out double ttY, out double scale, int dir)
        {
            int indx;
            if (dir < 0)
            {
                if (pos < Children.Count / 2)
                {
                    indx = (Children.Count - 1) - pos;
                }
                else
                {
                    indx = pos - (Children.Count / 2);
                }
            }
            else
            {
                if (pos < (Children.Count / 2 + 1))
                {
                    indx = (Children.Count - 1) - pos;
                }
                else
                {
                    indx = pos - (Children.Count / 2 + 1);
                }
            }


            ttX = Positions[indx].TT.X;
            ttY = Positions[indx].TT.Y;
            scale = Positions[indx].ST;

            // Uses CurrAnimationDir rather than dir, so the ClickableObject child is chosen by the
            // stored layout whatever direction the caller passes.
            if ((CurrAnimationDir > 0 && pos == Children.Count - 1) || (CurrAnimationDir < 0 && pos == Children.Count-2))
            {
                ClickableObject = ((Children[pos]) as ContentPresenter).Content;
            }
        }

        /// <summary>
        /// Direction from p1 to p2 in radians within [0, 2π); equal points give 0. Example: p2 one
        /// left of and one above p1 (y smaller) gives atan(1) + π = 5π/4.
        /// </summary>
        private double Angle(Point p1, Point p2)
        {
            double HDistance = p2.X - p1.X;
            double VDistance = p2.Y - p1.Y;
            double currAngle = 0;

            if (HDistance == 0.0)
            {
                if (VDistance == 0.0) currAngle = 0;
                else
                {
                    if (VDistance > 0.0) currAngle = Math.PI / 2;
                    else currAngle = (3 * Math.PI) / 2;
                }
            }
            else
            {
                if (VDistance == 0.0)
                {
                    if (HDistance > 0) currAngle = 0;
                    else currAngle = Math.PI;
                }
                else
                {
                    if (HDistance < 0.0) currAngle = Math.Atan(VDistance / HDistance) + Math.PI;
                    else if (VDistance < 0.0) currAngle = Math.Atan(VDistance / HDistance) + 2 * Math.PI;
                    else currAngle = Math.Atan(VDistance / HDistance);
                }
            }

            return currAngle;
        }
    }
}
