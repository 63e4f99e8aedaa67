/*
 * Design-time support for a validation provider: whenever a control becomes the primary selection
 * in the designer, it gets a verb that adds or removes a validation rule tied to this provider.
 * One verb per control is created on first selection, kept in the verbs dictionary and reused. Its
 * text is re-read from whether the provider's Rules hold the control. Clicking the verb creates or
 * destroys a ValidationRule component through the designer host, then refreshes the verb and the
 * control's action panel. Disposal unhooks selection changes, destroys every rule and takes the
 * added verbs off the controls' designers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;



using System.Windows.Forms.Design;

namespace Nemesis.UI.Components
{
    class ValidationProviderDesigner : ComponentDesigner
    {
        /// <summary>
        /// Maps each control that has been the primary selection to the single verb added to its
        /// designer; entries are only ever added, so a control reselected later reuses its verb.
        /// </summary>
        Dictionary<Control, DesignerVerb> verbs = new Dictionary<Control, DesignerVerb>();
        /// <summary>
        /// Reports the provider's rules as belonging to it, so the designer host handles them
        /// together with the provider.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                return ((ValidationProvider)Component).Rules;
            }
        }

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            ISelectionService  ss = (ISelectionService)GetService(typeof(ISelectionService));
            if (ss != null)
            {
                ss.SelectionChanged += this.OnSelectionChanged;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));
                if (ss != null)
                {
                    ss.SelectionChanged -= this.OnSelectionChanged;
                }

                ValidationProvider provider = (ValidationProvider)Component;
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

                // Ends only because each destroyed rule leaves provider.Rules; index 0 is taken
                // again on every pass.
                while (provider.Rules.Count > 0)
                {
                    host.DestroyComponent(provider.Rules[0]);
                }

                DesignerVerb v;
                IDesigner de;
                foreach (Control control in verbs.Keys)
                {
                    de = host.GetDesigner(control);

                    v = verbs[control];
                    // Removes only the verbs this designer added, leaving the control's other
                    // verbs in place; a control deleted since has no designer left.
                    if (de != null && de.Verbs.Contains(v))
                        de.Verbs.Remove(v);
                }
            }
            base.Dispose(disposing);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));

            if (ss.PrimarySelection is Control)
            {
                Control control = (Control)ss.PrimarySelection;

                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

                IDesigner de = host.GetDesigner(control);

                DesignerVerb dv;

                if (verbs.ContainsKey(control))
                {
                    dv = verbs[control];
                }
                else
                {
                    // Text is left blank here; UpdateVerb sets it right away from the rule state.
                    dv = new DesignerVerb("", new EventHandler(UpdateRuleVerbHandler));
                    verbs.Add(control, dv);
                }
                UpdateVerb(control, dv);

                if (!de.Verbs.Contains(dv))
                {
                    de.Verbs.Add(dv);
                }

            }
        }

        private void UpdateVerb(Control control, DesignerVerb verb)
        {
            ValidationProvider provider = (ValidationProvider)Component;

            if (!provider.Rules.Contains(control))
            {
                // With a provider sited as validationProvider1, the verb reads "Add validation
                // with validationProvider1".
                verb.Properties["Text"] = "Add validation with " + Component.Site.Name;
            }
            else
            {
                verb.Properties["Text"] = "Remove validation with " + Component.Site.Name;
            }
        }

        private void UpdateRuleVerbHandler(object sender, EventArgs e)
        {
            ValidationProvider provider = (ValidationProvider)Component;

            DesignerVerb dv = (DesignerVerb)sender;

            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

            // The clicked verb is matched back to its control by scanning the map, since the verb
            // itself holds no control.
            foreach (Control control in verbs.Keys)
            {
                if (verbs[control] == dv)
                {
                    if (!provider.Rules.Contains(control))
                    {
                        // For example, provider validationProvider1 and control textBox1 give the
                        // rule name validationProvider1_textBox1.
                        string name =  String.Format("{0}_{1}",provider.Site.Name,control.Site.Name);
                        ValidationRule rule =
                              (ValidationRule)host.CreateComponent(typeof(ValidationRule),name);

                        rule.Control = control;

                        provider.Rules.Add(rule);
                    }
                    else
                    {
                        host.DestroyComponent(provider.Rules[control]);

                        provider.Rules.Remove(control);

                    }
                    UpdateVerb(control, dv);
                    
                    // Refreshes the control's designer action panel so it shows the new rule
                    // state.
                    DesignerActionUIService service =
                        (DesignerActionUIService)host.GetService(typeof(DesignerActionUIService));

                    service.Refresh(control);
                }
            }
        }
    }
}
