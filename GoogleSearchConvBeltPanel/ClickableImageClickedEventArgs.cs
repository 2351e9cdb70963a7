/*
 * Event data holding a clicked image's model object and a TransformationPosition, both plain
 * settable fields with no checks, so either may be null.
 */
using System;

namespace GoogleSearchConvBeltPanel
{
    public class ClickableImageClickedEventArgs : EventArgs
    {
        TransformationPosition clickPosition;
        /// <summary>Image model which is clicked</summary>
        object model;


        public TransformationPosition TransPos
        {
            get { return clickPosition; }
            set { clickPosition = value; }
        }

        public object Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
