/*
 * Event data carrying a transformation position and an untyped model object.
 */
using System;

namespace GoogleSearchConvBeltPanel
{
	public class UncoveredImageClickedEventArgs : EventArgs
	{
		public TransformationPosition TransPos { get; set; }
		public object Model { get; set; }
	}
}
