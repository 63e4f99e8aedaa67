/*
 * Attaches one validation mode to one WinForms control and runs it each time the control raises
 * Validating. It then colours the control and sets its tooltip from the result. The Control setter
 * moves the Validating subscription. ValidateInternal picks a ValidationHelper check or the
 * CustomValidation event by mode, and UpdateControl paints with the provider's ValidColor or
 * InvalidColor. A provider must be assigned through SetProvider before any validation runs, or
 * InvalidOperationException is thrown. Disabled or hidden controls are reset and count as valid.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Nemesis.UI.Tools;

namespace Nemesis.UI.Components
{
    #region class ValidationRule
    [ DesignTimeVisible(false) ]
    [ Designer(typeof(ValidationRuleDesigner)) ]
    public class ValidationRule : Component
    {
        /// <summary>
        /// The validation, conversion and reset paths all read members of this control, so they
        /// need it set; only ToString copes with null.
        /// </summary>
        private Control control = null;
        private ValidationMode mode = ValidationMode.None;
        /// <summary>
        /// When set, targetType is used for conversion and type checks instead of targetTypeCode.
        /// </summary>
        private Type targetType = null;
        private TypeCode targetTypeCode = TypeCode.Empty;
        private IFormatProvider formatProvider = null;
        private string errorMessage = null;
        private ValidationProvider provider = null;

        /// <summary>
        /// Owned by this rule and disposed with it; it shows the error message over an invalid
        /// control.
        /// </summary>
        private ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Raised only in Custom mode, with the control as sender. Without a handler, Custom mode
        /// leaves the result false.
        /// </summary>
        public event CustomValidationEventHandler CustomValidation = null;

        public ValidationRule()
        {
        }

        public ValidationRule(Control control,ValidationMode mode)
            : this()
        {
            // Assigned through the property rather than the field so the Validating handler gets
            // attached.
            Control = control;

            this.mode = mode;
        }

        public ValidationRule(Control control,ValidationMode mode,Type targetType)
            : this(control,mode)
        {
            this.targetType = targetType;
        }

        public ValidationRule(Control control,ValidationMode mode,Type targetType,IFormatProvider formatProvider)
            : this(control,mode,targetType)
        {
            this.formatProvider = formatProvider;
        }
        
        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        [ Browsable(false) ]
        public ValidationProvider Provider
        {
            get
            {
                return provider;
            }
        }

        [ Browsable(false) ]
        [ Description("Контрол для валидации.") ]
        [ DefaultValue(null) ]
        public Control Control
        {
            get
            {
                return control;
            }
            set
            {
                // Detaching from the old control first keeps a rule on at most one control.
                // Reassigning the same control removes and re-adds the handler, so it is still
                // subscribed once.
                if(control != null)
                {
                    control.Validating -= new CancelEventHandler(Control_OnValidating);
                }

                control = value;

                if(control != null)
                {
                    control.Validating += new CancelEventHandler(Control_OnValidating);
                }
            }
        }

        [ Description("Режим валидации.") ]
        [ DefaultValue(typeof(ValidationMode),"None") ]
        public ValidationMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        [ Description("Целевой тип, к которому будет приводится значение.") ]
        [ DefaultValue(null) ]
        public Type TargetType
        {
            get
            {
                return targetType;
            }
            set
            {
                targetType = value;
            }
        }

        [ DefaultValue(typeof(TypeCode),"Empty") ]
        [ Description("Код целевого типа, к которому будет приводится значение.") ]
        public TypeCode TargetTypeCode
        {
            get
            {
                return targetTypeCode;
            }
            set
            {
                targetTypeCode = value;
            }
        }

        [ Description("Провайдер формата для приведения к целевому типу.") ]
        [ DefaultValue(null) ]
        public IFormatProvider FormatProvider
        {
            get
            {
                return formatProvider;
            }
            set
            {
                formatProvider = value;
            }
        }

        [ Description("Текст сообщения о невалидном состоянии контрола.") ]
        [ DefaultValue(null) ]
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
            }
        }

        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        [ Browsable(false) ]
        public object ConvertedValue
        {
            get
            {
                // Converts the control's current Text, with targetType taking precedence over
                // targetTypeCode.
                if(targetType != null)
                {
                    return ValidationHelper.ConvertedToTarget(control.Text,targetType,formatProvider);
                }
                else
                {
                    return ValidationHelper.ConvertedToTarget(control.Text,targetTypeCode,formatProvider);
                }
            }
            set
            {
                // Writes the value back as text, formatted through formatProvider.
                control.Text = ValidationHelper.ConvertedFromTarget(value,formatProvider);
            }
        }

        public override string ToString()
        {
            if(control != null)
            {
                // For a control named txtAge in TextRequired mode this gives "txtAge
                // (TextRequired)".
                return string.Format("{0} ({1})",control.Name,mode);
            }
            else
            {
                return string.Empty;
            }
        }

        public bool Validate()
        {
            return ValidateInternal(mode);
        }

        /// <summary>
        /// Runs the given mode once without changing Mode; the control is still repainted with that
        /// result.
        /// </summary>
        public bool Validate(ValidationMode mode)
        {
            return ValidateInternal(mode);
        }

        public void Reset()
        {
            // Restores the default back colour and clears the tooltip.
            ResetControl();
        }

        internal void SetProvider(ValidationProvider provider)
        {
            // The only place provider is assigned, since Provider has no setter.
            if(this.provider != provider)
            {
                this.provider = provider;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // A disposed rule no longer runs on its control's Validating.
                if(control != null)
                {
                    control.Validating -= new CancelEventHandler(Control_OnValidating);
                }

                if(toolTip != null)
                {
                    toolTip.Dispose();
                    // Set to null so that a second Dispose call skips it.
                    toolTip = null;
                }
            }

            base.Dispose(disposing);
        }

        private void Control_OnValidating(object sender,CancelEventArgs e)
        {
            // Cancelling a failed Validating keeps focus in the control, which is standard
            // WinForms behaviour.
            e.Cancel = !ValidateInternal(mode);
        }

        private bool ValidateInternal(ValidationMode mode)
        {
            // This check comes first, so even a disabled or hidden control throws when no provider
            // is set.
            if(provider == null)
            {
                throw new InvalidOperationException("Provider не установлен.");
            }

            // A disabled or hidden control returns true, so it never cancels Validating, and any
            // earlier error colouring is removed.
            if((!control.Enabled) || (!control.Visible))
            {
                ResetControl();

                return true;
            }

            // Starts false, so Custom mode with no handler attached reports invalid.
            bool valid = false;
            // A local copy lets a Custom handler replace the message for this run without changing
            // ErrorMessage.
            string errMsg = errorMessage;

            switch(mode)
            {
                case ValidationMode.None:
                {
                    valid = true;

                    break;
                }
                case ValidationMode.TextRequired:
                {
                    valid = ValidationHelper.ValidateTextRequired(control);

                    break;
                }
                case ValidationMode.SelectedItem:
                {
                    valid = ValidationHelper.ValidateSelected(control,false);

                    break;
                }
                case ValidationMode.SelectedItemRequired:
                {
                    valid = ValidationHelper.ValidateSelected(control,true);

                    break;
                }
                case ValidationMode.TargetType:
                {
                    if(targetType != null)
                    {
                        // Same call as in TargetTypeRequired, except that false is passed as the
                        // last argument.
                        valid = ValidationHelper.ValidateTargetType(control,targetType,formatProvider,false);
                    }
                    else
                    {
                        valid = ValidationHelper.ValidateTargetType(control,targetTypeCode,formatProvider,false);
                    }

                    break;
                }
                case ValidationMode.TargetTypeRequired:
                {
                    if(targetType != null)
                    {
                        valid = ValidationHelper.ValidateTargetType(control,targetType,formatProvider,true);
                    }
                    else
                    {
                        valid = ValidationHelper.ValidateTargetType(control,targetTypeCode,formatProvider,true);
                    }

                    break;
                }
                case ValidationMode.Native:
                {
                    valid = ValidationHelper.ValidateNative(control);

                    break;
                }
                case ValidationMode.Custom:
                {
                    if(CustomValidation != null)
                    {
                        // The args are created with false and the rule's message. After the
                        // handlers run, the result and the message are read back from IsValid and
                        // ErrorMessage.
                        CustomValidationEventArgs args = new CustomValidationEventArgs(false,errMsg);

                        CustomValidation(control,args);

                        valid = args.IsValid;
                        errMsg = args.ErrorMessage;
                    }

                    break;
                }
            }

            // Runs for every mode, so even None paints the valid colour and clears the tooltip.
            UpdateControl(valid,errMsg);

            return valid;
        }

        private void ResetControl()
        {
            control.ResetBackColor();
            
            toolTip.SetToolTip(control,null);
        }

        private void UpdateControl(bool valid,string errorMessage)
        {
            if(valid)
            {
                // An empty ValidColor means no highlight, so the control goes back to its default
                // back colour.
                if(provider.ValidColor.IsEmpty)
                {
                    control.ResetBackColor();
                }
                else
                {
                    control.BackColor = provider.ValidColor;
                }

                toolTip.SetToolTip(control,null);
            }
            else
            {
                // The invalid branch always uses InvalidColor and shows errMsg, which may be null,
                // as the tooltip.
                control.BackColor = provider.InvalidColor;

                toolTip.SetToolTip(control,errorMessage);
            }
        }

        private bool ValidateCustom(Control control)
        {
            if(this.CustomValidation != null)
            {
                CustomValidationEventArgs e = new CustomValidationEventArgs(true,this.errorMessage);

                this.CustomValidation(control,e);

                return e.IsValid;
            }

            return true;
        }
    }
    #endregion
}
