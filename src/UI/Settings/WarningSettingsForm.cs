/*
 * Edits the warning limits for minimum age and maximum weight in kilograms and pounds. The
 * constructor copies the current settings into fields, each input's callback overwrites its field,
 * and Save wraps the three current values into a SaveSettings command that runs with close as its
 * follow-up, while Cancel only closes.
 */
using ACL.MQ;
using ACL.UI.React;
using System;
using Waiver.BC.Settings;
using Waiver.BC.Settings.Command;

namespace Waiver.UI.Settings
{
    class WarningSettingsForm
    {
        int AgeMin;
        int WeightMaxKg;
        /// <summary>
        /// Kept apart from WeightMaxKg; neither is derived from the other, so each must be entered
        /// separately.
        /// </summary>
        int WeightMaxLb;

        public WarningSettingsForm(WarningSettingsInfo warningSettings)
        {
            AgeMin = warningSettings.AgeMin;
            WeightMaxKg = warningSettings.WeightMaxKg;
            WeightMaxLb = warningSettings.WeightMaxLb;
        }

        public VNode Render(System.Action close)
        {
            return DOM.Div(
                DOM.Input(AgeMin, i => { AgeMin = i; }, null, T.Age, null),
                DOM.Input(WeightMaxKg, i => { WeightMaxKg = i; }, null, T.WeightKg, null),
                DOM.Input(WeightMaxLb, i => { WeightMaxLb = i; }, null, T.WeightLb, null),
                DOM.Row(
                DOM.Button(T.Save, null, () => Apply(close)),
                    DOM.Button(T.Cancel, close)));
        }
        CommandAction Apply(System.Action close)
        {
            // A new settings object is built from the edited fields, so nothing is saved until
            // this command runs.
            return new CommandAction(new SaveSettings(new WarningSettingsInfo(AgeMin, WeightMaxKg, WeightMaxLb)), null, close);
        }
    }
}
