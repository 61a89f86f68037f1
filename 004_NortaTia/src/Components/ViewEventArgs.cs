/*
 * Event data carrying the ViewId an event refers to.
 */
using NortaTia.ViewModel;
using System;

namespace NortaTia.Components
{
    public class ViewEventArgs: EventArgs
    {
        public ViewId View { get; set; }
    }
}
