/*
 * Base for buttons tied to one data-source value: the value sets the text through a subclass hook
 * and is handed to the shared action on click.
 */
using DataTypes.Components;
using DataTypes.Enums;
using BriviNia.Meters;
using Helpers;
using System;
using Meter = BriviNia.Meters.Meter;

namespace NortaTia.Components
{        
    public abstract class DataSourceButton<T> : CommandButtonWithVectorImage
    {

        private T _actionParameter;
        protected abstract string CompleteTextButton(T param);
        public DataSourceButton(T param, VectorIcon icon, Action<object> buttonComman) : base(null, param.ToString(), icon, null)
        {
            _actionParameter = param;
            ButtonText = CompleteTextButton(param);
            // The command parameter x is ignored; the stored value is always what the action
            // receives.
            ButtonCommand = new RelayCommand<object>((x) => buttonComman(_actionParameter));

        }
    }
}
