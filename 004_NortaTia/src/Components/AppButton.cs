/*
 * Button for one data-source app: the enum value is both the click argument and, via ToString, the
 * button's text.
 */
using DataTypes.Enums;

namespace NortaTia.Components
{
    public class AppButton : DataSourceButton<DataSourceApps>
    {
        public AppButton(DataSourceApps appId, VectorIcon icon, System.Action<object> buttonComman) : base(appId, icon, buttonComman)
        {
            
        }

        protected override string CompleteTextButton(DataSourceApps appId) => appId.ToString();

      
    }
}
