/*
 * A Syncfusion StepView takes its step state from a two-way bindable string. "2" or "COMPELTED" in
 * any case sets Completed, and "1" or "INPROGRESS" sets InProgress. Any other value sets
 * NotStarted. A binding change reaches the setter through the property-changed callback, and the
 * setter writes the value back to the bindable property.
 */
using Syncfusion.XForms.ProgressBar;
using System;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorStepView : StepView
    {


        public static readonly BindableProperty stringStatusProperty = BindableProperty.Create("stringStatus", typeof(string), typeof(RenrelorStepView), defaultValue: "",
                                                                          defaultBindingMode: BindingMode.TwoWay, propertyChanged: stringStatusPropertyChanged);

        private static void stringStatusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((RenrelorStepView)bindable).stringStatus = (string)newValue;
        }

        private string _stringStatus;
        public string stringStatus
        {
            get { return _stringStatus; }
            set
            {
                // A null value makes ToUpper throw; the empty catch then leaves Status unchanged
                // and skips SetValue, with _stringStatus already null.
                try
                {
                    _stringStatus = value;
                    if (_stringStatus == "2" || _stringStatus.ToUpper() == "COMPELTED")
                        this.Status = Status = StepStatus.Completed;
                    else if (_stringStatus == "1" || _stringStatus.ToUpper() == "INPROGRESS")
                        this.Status = Status = StepStatus.InProgress;
                    else
                        this.Status = Status = StepStatus.NotStarted;
                    // Setting the same value again does not refire the property-changed callback,
                    // so the round trip through stringStatusPropertyChanged ends here.
                    SetValue(stringStatusProperty, value);
                }
                catch
                {

                }
            }
        }
    }
}
