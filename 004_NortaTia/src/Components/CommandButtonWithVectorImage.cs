/*
 * Extends CommandButton with a vector icon parsed into a WPF geometry for the button's image.
 */
using System;

namespace NortaTia.Components
{
    public class CommandButtonWithVectorImage : CommandButton
    {
        public CommandButtonWithVectorImage(string text, string automationId, VectorIcon icon, Action<object> buttonComman = null) : base(text, automationId, buttonComman)
        {
            // Parse failures are swallowed without logging, leaving ButtonImageGeometry null.
            try
            {
                ButtonImageGeometry = System.Windows.Media.Geometry.Parse(VectorIcons.GetPathIcon(icon));
            }
            catch (Exception)
            {
                
            }
            
        }
        public System.Windows.Media.Geometry ButtonImageGeometry {get; set;}
    }
}
