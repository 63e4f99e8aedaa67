/*
 * Tests the validation components by showing a form, adding controls to it, and running rules, the
 * provider and the older manager against those controls. Each test builds its controls, attaches
 * rules and checks the results through return values, back colours and tooltip text. Validating is
 * raised directly, so the tests can check focus cancellation without moving focus. The obsolete
 * ValidateManager is exercised with its warning suppressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Nemesis.UI.Components;
using Nemesis.UI.Controls;
using Nemesis.UI.Tools;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class ValidationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own form, which
        /// Dispose releases.
        /// </summary>
        private readonly Form form = new Form();

        public ValidationTests()
        {
            // The form is shown because Windows Forms reports a child as not Visible while its
            // parent is hidden, and the hidden-control case depends on Visible.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T Add<T>(T control) where T : Control
        {
            // The control gets the shown form as its parent, so it counts as visible unless its
            // own Visible is false.
            form.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Raises the control's Validating as a change of focus does.
        /// </summary>
        internal static bool Validating(Control control)
        {
            // A handler that rejects the value sets Cancel, so a true return means focus would be
            // kept on the control.
            CancelEventArgs e = new CancelEventArgs();
            Protected.Method<Action<CancelEventArgs>>(control, "OnValidating")(e);
            return e.Cancel;
        }

        private static string ToolTipOf(ValidationRule rule)
        {
            // This reads the rule's private toolTip field by reflection, so renaming that field
            // makes GetField return null and the test fail with a NullReferenceException.
            ToolTip toolTip = (ToolTip)typeof(ValidationRule).GetField("toolTip", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rule);
            return toolTip.GetToolTip(rule.Control);
        }

        [Fact]
        public void ValidateAll_PaintsInvalidControlsAndCancelsTheirValidating()
        {
            TextBox name = Add(new TextBox());
            DateInput date = Add(new DateInput());
            // The hidden and disabled controls are empty too, but the test expects them to be
            // skipped and left unpainted.
            TextBox hidden = Add(new TextBox { Visible = false });
            TextBox disabled = Add(new TextBox { Enabled = false });
            // ValidColor is the colour a control is given once it passes, as the Honeydew check
            // after the second ValidateAll shows.
            ValidationProvider provider = new ValidationProvider { ValidColor = Color.Honeydew };
            ValidationRule nameRule = new ValidationRule(name, ValidationMode.TextRequired) { ErrorMessage = "Введите имя" };
            provider.Rules.Add(nameRule);
            provider.Rules.Add(new ValidationRule(date, ValidationMode.Native));
            provider.Rules.Add(new ValidationRule(hidden, ValidationMode.TextRequired));
            provider.Rules.Add(new ValidationRule(disabled, ValidationMode.TextRequired));

            Assert.False(provider.ValidateAll());
            Assert.Equal(Color.Pink, name.BackColor);
            Assert.Equal(Color.Pink, date.BackColor);
            Assert.Equal("Введите имя", ToolTipOf(nameRule));
            Assert.NotEqual(Color.Pink, hidden.BackColor);
            Assert.NotEqual(Color.Pink, disabled.BackColor);
            // After a failed ValidateAll, raising Validating on the name box is expected to
            // cancel.
            Assert.True(Validating(name));

            name.Text = "Анна";
            date.Text = "07.03.2026";
            Assert.True(provider.ValidateAll());
            Assert.Equal(Color.Honeydew, name.BackColor);
            // A passing rule may clear the tooltip to null or to an empty string, and the coalesce
            // accepts either.
            Assert.Equal("", ToolTipOf(nameRule) ?? "");
            Assert.False(Validating(name));

            provider.ResetAll();
            // ResetAll brings back the default Window colour, not ValidColor.
            Assert.Equal(SystemColors.Window, name.BackColor);
        }

        [Fact]
        public void Rule_ModesDecideValidity()
        {
            ValidationProvider provider = new ValidationProvider();
            // The helper gives the control the form as its parent and binds the rule to it. It
            // adds the rule only when no rule for that control is registered yet, then validates
            // with the rule's own mode.
            Func<Control, ValidationRule, bool> check = (control, rule) =>
            {
                if (control.Parent == null)
                    Add(control);
                rule.Control = control;
                if (!provider.Rules.Contains(control))
                    provider.Rules.Add(rule);
                return rule.Validate();
            };

            ComboBox combo = new ComboBox();
            combo.Items.AddRange(new object[] { "один", "два" });
            // SelectedItem accepts a combo box with nothing selected, but the Validate(mode)
            // overload with SelectedItemRequired rejects it.
            Assert.True(check(combo, new ValidationRule { Mode = ValidationMode.SelectedItem }));
            Assert.False(provider.GetValidationRule(combo).Validate(ValidationMode.SelectedItemRequired));
            // Text that matches none of the items fails even the optional SelectedItem mode.
            combo.Text = "три";
            Assert.False(provider.GetValidationRule(combo).Validate());
            combo.SelectedIndex = 1;
            Assert.True(provider.GetValidationRule(combo).Validate(ValidationMode.SelectedItemRequired));

            TextBox number = new TextBox();
            // With the ru-RU culture the comma is the decimal separator, so "1,5" converts to 1.5,
            // and setting ConvertedValue to 2.25 writes "2,25" back into the box.
            ValidationRule byType = new ValidationRule(null, ValidationMode.TargetType, typeof(double), CultureInfo.GetCultureInfo("ru-RU"));
            Assert.True(check(number, byType));
            Assert.False(byType.Validate(ValidationMode.TargetTypeRequired));
            number.Text = "1,5";
            Assert.True(byType.Validate());
            Assert.Equal(1.5, byType.ConvertedValue);
            byType.ConvertedValue = 2.25;
            Assert.Equal("2,25", number.Text);
            number.Text = "abc";
            Assert.False(byType.Validate());

            TextBox code = new TextBox { Text = "12" };
            // TargetTypeCode gives the target type as a TypeCode in place of a Type.
            ValidationRule byCode = new ValidationRule { Mode = ValidationMode.TargetTypeRequired, TargetTypeCode = TypeCode.Int32 };
            Assert.True(check(code, byCode));
            Assert.Equal(12, byCode.ConvertedValue);
            code.Text = "1.5";
            Assert.False(byCode.Validate());
            // 99999999999 is above Int32.MaxValue (2147483647), so the text is rejected even
            // though it is all digits.
            code.Text = "99999999999";
            Assert.False(byCode.Validate());
            Assert.False(ValidationHelper.ValidateTargetType(code, typeof(int), null, false));

            ListView list = new ListView();
            list.Items.Add("один");
            Assert.True(check(list, new ValidationRule { Mode = ValidationMode.SelectedItem }));
            Assert.False(provider.GetValidationRule(list).Validate(ValidationMode.SelectedItemRequired));
            list.Items[0].Selected = true;
            Assert.True(provider.GetValidationRule(list).Validate(ValidationMode.SelectedItemRequired));

            // AllowEmpty lets the empty TimeInput pass Native mode, and "25:00" then fails it.
            TimeInput time = new TimeInput { AllowEmpty = true };
            Assert.True(check(time, new ValidationRule { Mode = ValidationMode.Native }));
            time.Text = "25:00";
            Assert.False(provider.GetValidationRule(time).Validate());
            // A plain TextBox with Native mode is expected to throw, and the test does not fix the
            // exception type.
            Assert.ThrowsAny<Exception>(() => check(new TextBox(), new ValidationRule { Mode = ValidationMode.Native }));

            TextBox custom = new TextBox { Text = "ок" };
            ValidationRule byHandler = new ValidationRule { Mode = ValidationMode.Custom, ErrorMessage = "исходное" };
            // A Custom rule with no handler attached fails.
            Assert.False(check(custom, byHandler));
            // The handler's ErrorMessage takes the place of the rule's own message in the tooltip,
            // as the later check for "своё" confirms.
            byHandler.CustomValidation += (s, e) => { e.IsValid = ((Control)s).Text == "ок"; e.ErrorMessage = "своё"; };
            Assert.True(byHandler.Validate());
            custom.Text = "нет";
            Assert.False(byHandler.Validate());
            Assert.Equal("своё", ToolTipOf(byHandler));
            Assert.Equal(Color.Pink, custom.BackColor);
        }

        [Fact]
        public void Rule_WithoutProviderThrows()
        {
            ValidationRule rule = new ValidationRule(Add(new TextBox()), ValidationMode.TextRequired);
            // A rule that was never added to a provider throws when it validates.
            Assert.Throws<InvalidOperationException>(() => rule.Validate());

            ValidationProvider provider = new ValidationProvider();
            provider.Rules.Add(rule);
            provider.Rules.Remove(rule);
            // After its rule is removed from the provider, the test expects raising Validating on
            // the control to throw.
            Assert.Throws<InvalidOperationException>(() => Validating(rule.Control));
        }

#pragma warning disable 618
        /// <summary>
        /// Warning 618 flags use of obsolete members, which ValidateManager and Item are built
        /// from.
        /// </summary>
        [Fact]
        public void ValidateManager_ChecksItemsOnValidatingOnceStarted()
        {
            TextBox number = Add(new TextBox { Text = "x" });
            TextBox custom = Add(new TextBox { Text = "да" });
            ValidateManager manager = new ValidateManager(new Item(number, typeof(int)));
            manager.Add(new Item(custom, c => c.Text == "да"));

            // Before Start, Validating is not cancelled even though "x" is not an int.
            Assert.False(Validating(number));
            manager.Start();
            Assert.True(Validating(number));
            Assert.Equal(Color.Pink, number.BackColor);

            // WaitResume(false) pauses checking, so Validating passes and the back colour set by
            // hand stays as it is until WaitResume(true).
            manager.WaitResume(false);
            number.BackColor = Color.Azure;
            Assert.False(Validating(number));
            Assert.Equal(Color.Azure, number.BackColor);
            manager.WaitResume(true);

            number.Text = "5";
            Assert.True(manager.ValidateAll());
            // A passing item goes back to the Window colour, because the manager has no valid
            // colour.
            Assert.Equal(SystemColors.Window, number.BackColor);
            custom.Text = "нет";
            Assert.False(manager.ValidateAll());
            Assert.Equal(Color.Pink, custom.BackColor);

            manager.ResetAll();
            Assert.Equal(SystemColors.Window, custom.BackColor);
            Assert.True(ValidateManager.Validate("5", typeof(int)));
            Assert.False(ValidateManager.Validate("x", typeof(int)));
            Assert.False(ValidateManager.Validate("99999999999", typeof(int)));

            number.Text = "99999999999";
            Assert.True(Validating(number));
            // When the first item is removed, the overflowing text no longer cancels Validating.
            manager.Remove(manager[0]);
            Assert.False(Validating(number));
        }
#pragma warning restore 618
    }
}
