/*
 * Builds one LayoutDescriptionInfo in memory and serializes it on ToString. Its properties start
 * null, so BeginNavigationArea must precede AddNavigationAreaEntry, and BeginApplicationArea must
 * precede BeginTabbedContainer. Calling a Begin method again discards what it held. Containers and
 * views are returned so that the caller can pass them to the Add methods, which all go through
 * AddControl.
 */
using System.Collections.Generic;
using MELSALIO.FXM.UtilityLib.XmlEntities.FdtControls;

namespace MELSALIO.FXM.UtilityLib
{
    /// <summary>
    /// Builds the layout description of the DTM's UI, element by element
    /// </summary>
    public class LayoutDescriptionBuilder
    {
        private readonly LayoutDescriptionInfo _layout = new LayoutDescriptionInfo();

        public void BeginNavigationArea(bool visible)
        {
            _layout.NavigationArea = new NavigationAreaInfo { Visible = visible };
        }

        /// <summary>
        /// Adds an entry to the navigation area that chooses the container of that tag
        /// </summary>
        public void AddNavigationAreaEntry(string caption, string tag)
        {
            // NavigationArea is null until BeginNavigationArea runs; entries keep the order of the
            // calls.
            _layout.NavigationArea.Entries.Add(new ChoiceInfo { Caption = caption, Tag = tag });
        }

        public void BeginApplicationArea()
        {
            _layout.ApplicationArea = new List<TabbedContainerInfo>();
        }

        public TabbedContainerInfo BeginTabbedContainer(string tag, string caption)
        {
            var container = new TabbedContainerInfo { Tag = tag, Caption = caption };
            _layout.ApplicationArea.Add(container);
            return container;
        }

        /// <summary>
        /// The ref container is only read, not replaced; the view is appended to its Views and
        /// returned so controls can be added to it.
        /// </summary>
        public GenericViewInfo AddGenericView(ref TabbedContainerInfo container, string tag, string caption)
        {
            var view = new GenericViewInfo { Tag = tag, Caption = caption };
            container.Views.Add(view);
            return view;
        }

        public void AddFdtCaptionControl(ref GenericViewInfo view, string caption, string tag, int x, int y)
        {
            AddControl(view, new ControlInfo(), "FdtCaption", caption, tag, x, y);
        }

        public ComboBoxInfo AddFdtComboBoxControl(ref GenericViewInfo view, string caption, string tag, int x, int y)
        {
            return AddControl(view, new ComboBoxInfo(), "FdtComboBox", caption, tag, x, y);
        }

        public void AddSeSlaveListDataGridView(ref GenericViewInfo view, string caption, string tag, int x, int y)
        {
            AddControl(view, new ControlInfo(), "SeSlaveListDataGridView", caption, tag, x, y);
        }

        public void AddSeSlaveListLegendControl(ref GenericViewInfo view, string caption, string tag, int x, int y, string legendXml)
        {
            // The legend XML goes into Data, which has no XmlAttribute, so XmlSerializer writes it
            // as escaped text in a child element.
            AddControl(view, new ControlInfo(), "SeSlaveListLegend", caption, tag, x, y).Data = legendXml;
        }

        public void AddSeDiagnosisPropertyGrid(ref GenericViewInfo view, string caption, string tag, int x, int y)
        {
            AddControl(view, new ControlInfo(), "SeDiagnosisPropertyGrid", caption, tag, x, y);
        }

        /// <summary>
        /// Adds a button that triggers the action of that id, with that parameter id
        /// </summary>
        public ButtonInfo AddFdtButtonControl(ref GenericViewInfo view, string caption, string tag, int actionId, string parameterId, int x, int y)
        {
            var button = AddControl(view, new ButtonInfo(), "FdtButton", caption, tag, x, y);
            button.ActionId = actionId;
            button.ParameterId = parameterId;
            // A button is always created enabled; the returned ButtonInfo lets the caller change
            // that.
            button.Enabled = true;
            return button;
        }

        /// <summary>
        /// Gets the whole layout as one XML document
        /// </summary>
        public override string ToString()
        {
            return FxmXmlSerializer.Serialize(_layout);
        }

        /// <summary>
        /// The generic type lets each Add method return its own subtype, such as ComboBoxInfo or
        /// ButtonInfo, without a cast. GenericViewInfo's element mapping then writes each control
        /// as Control, ComboBox or Button by its runtime type.
        /// </summary>
        private static T AddControl<T>(GenericViewInfo view, T control, string type, string caption, string tag, int x, int y) where T : ControlInfo
        {
            control.Type = type;
            control.Caption = caption;
            control.Tag = tag;
            control.X = x;
            control.Y = y;
            view.Controls.Add(control);
            return control;
        }
    }
}
