/*
 * Builds the layout description string for the diagnosis UI with a LayoutDescriptionBuilder: one
 * navigation entry, then a tabbed container holding three views. The status view has a caption and
 * three combo boxes whose fixed choice lists pair numeric tags with localized captions. The slave
 * live list view holds a data grid and a legend passed as XML. The expert view holds a property
 * grid and a reset button. All visible text comes from languageSupport, and the reset button is
 * enabled only for the user roles read through dtmInfoProvider.
 */
namespace MELSALIO.FXM.DiagnosisModel.UIConnector
{
    using System.Collections.Generic;
    using System.Globalization;
    using Interop.Interfaces;
    using UtilityLib;
    using UtilityLib.XmlEntities.FdtControls;
    using Interop.Configuration;
    using Model;

    public class DiagnosisLayoutDescription
    {
        /// <summary>
        /// Static and keeps no state, so each call builds a new description and fetches every
        /// localized string again.
        /// </summary>
        public static string GetDiagnosisLayoutDescription(
            ILanguageSupport languageSupport,
            IDtmInfoProvider dtmInfoProvider
            )
        {
            // Created at the start but queried only at the end, to decide the reset button's
            // enabled state.
            var userRoleProvider = new ConfigurationModel.Utilities.UserRoleProvider(dtmInfoProvider);

            var layoutBuilder = new LayoutDescriptionBuilder();

            // get navigation and application area
            layoutBuilder.BeginNavigationArea(true);
            // Navigation entry id "0" is the same id given to the tabbed container begun below.
            layoutBuilder.AddNavigationAreaEntry("Diagnosis", "0");

            layoutBuilder.BeginApplicationArea();

            // create tabbed area
            var tabbedContainer = layoutBuilder.BeginTabbedContainer("0", languageSupport.GetNlsString("DIAGNOSIS"));
            // Help context ids are formatted with the invariant culture, so the digits do not
            // depend on the current culture.
            tabbedContainer.HelpContextId = HelpContexts.IdCount2.ToString(CultureInfo.InvariantCulture);
            tabbedContainer.DisplayTabImage = false;
            //create groups
            var cxmStatusView = layoutBuilder.AddGenericView(ref tabbedContainer, "CXM_Status", languageSupport.GetNlsString("DIAGNOSIS_UI_CXM_STATUS"));
            cxmStatusView.HelpContextId = HelpContexts.IdCount3.ToString(CultureInfo.InvariantCulture);
            //add parameters
            layoutBuilder.AddFdtCaptionControl(ref cxmStatusView, languageSupport.GetNlsString("CXM_STATUS_GROUP"), "StateGroup", 10, 10);
            // Binds to parameter id FxmOpState. The caption above refers to "StateGroup", the
            // group id the parameter model creates for its LED view group. The last argument of
            // the three combo boxes rises by 30 per control (40, 70, 100).
            var opStateComboBox = layoutBuilder.AddFdtComboBoxControl(ref cxmStatusView, languageSupport.GetNlsString("CXM_MODULE_STATUS"), "FxmOpState", 30, 40);
            // Six choices with tags "0" to "5". Each tag is paired with the caption whose resource
            // key ends in the same digit.
            opStateComboBox.ChoiceCollection = new ChoiceCollectionInfo()
            {
                Choices = new List<ChoiceInfo>()
                {
                    new ChoiceInfo()
                    {
                        Tag = "0",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_OP_STATE_OPTION0"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="1",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_OP_STATE_OPTION1"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="2",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_OP_STATE_OPTION2"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="3",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_OP_STATE_OPTION3"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="4",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_OP_STATE_OPTION4"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="5",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_OP_STATE_OPTION5"),
                    },
                },
            };
            // Seven choices with tags "0" to "6", for parameter FxmFBState.
            var fbStateComboBox = layoutBuilder.AddFdtComboBoxControl(ref cxmStatusView, languageSupport.GetNlsString("CANOPEN_BUS_STATUS"), "FxmFBState", 30, 70);
            fbStateComboBox.ChoiceCollection = new ChoiceCollectionInfo()
            {
                Choices = new List<ChoiceInfo>()
                {
                    new ChoiceInfo()
                    {
                        Tag ="0",
                        Caption =languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION0"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="1",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION1"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="2",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION2"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="3",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION3"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="4",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION4"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="5",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION5"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="6",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_STATE_OPTION6"),
                    },
                },
            };
            // Five choices with tags "0" to "4", for parameter FxmFBHealth.
            var fbHealthComboBox = layoutBuilder.AddFdtComboBoxControl(ref cxmStatusView, languageSupport.GetNlsString("CANOPEN_HEALTH"), "FxmFBHealth", 30, 100);
            fbHealthComboBox.ChoiceCollection = new ChoiceCollectionInfo()
            {
                Choices = new List<ChoiceInfo>()
                {
                    new ChoiceInfo()
                    {
                        Tag ="0",
                        Caption =languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_HEALTH_OPTION0"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="1",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_HEALTH_OPTION1"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="2",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_HEALTH_OPTION2"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="3",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_HEALTH_OPTION3"),
                    },
                    new ChoiceInfo()
                    {
                        Tag ="4",
                        Caption = languageSupport.GetNlsString("DIAGNOSIS_UI_FXM_FB_HEALTH_OPTION4"),
                    },
                },
            };
            // Second tab, the slave live list view. It holds the data grid and, at 475, 5, its
            // legend.
            var slaveLiveListView = layoutBuilder.AddGenericView(ref tabbedContainer, "FXM_Slave_LiveList", languageSupport.GetNlsString("DIAGNOSIS_UI_SLAVE_LIVE_LIST"));
            slaveLiveListView.HelpContextId = HelpContexts.IdCount7.ToString(CultureInfo.InvariantCulture);
            layoutBuilder.AddSeSlaveListDataGridView(ref slaveLiveListView, "", "SlaveList_DataGridView", 5, 5);
            // Supplies a localized title plus eight color captions, one for each legend color.
            SlaveLifeListLegend legend = new SlaveLifeListLegend() {
                LegendTitle = languageSupport.GetNlsString("SLAVELIST_LEGEND_TITLE"),
                WhiteText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_LED_OFF"),
                GreenText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_NORMAL"),
                YellowText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_Stopped"),
                OrangeText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_Disabled"),
                RedText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_ERROR"),
                GrayText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_LOST"),
                RedOrangeText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_Inoperative"),
                OrangeWhiteText = languageSupport.GetNlsString("SLAVELIST_LEGEND_TEXT_Configued")
            };
            // The legend control receives the legend as an XML string, so the object is serialized
            // before it is passed on.
            var xmlLegend = FxmXmlSerializer.Serialize(legend);
            layoutBuilder.AddSeSlaveListLegendControl(ref slaveLiveListView, "", "CXM_Slave_List_Legend", 475, 5, xmlLegend);
            // Expert Diagnostic Tab
            var expertDiagnosticView = layoutBuilder.AddGenericView(ref tabbedContainer, "CXM_Expert_Diagnostic", languageSupport.GetNlsString("DIAGNOSIS_UI_CXM_EXPERT_DIAGNOSITIC"));
            // Third tab, the expert diagnostic view. It holds the common diagnosis property grid
            // and the reset button.
            expertDiagnosticView.HelpContextId = HelpContexts.IdCount8.ToString(CultureInfo.InvariantCulture);

            // The grid takes an empty caption. The reset button is placed at 770, 5, next to it.
            layoutBuilder.AddSeDiagnosisPropertyGrid(ref expertDiagnosticView, "", "CommonDiagnosis_PropertyGrid", 5, 5);
            // Reset Button
            var resetButton = layoutBuilder.AddFdtButtonControl(ref expertDiagnosticView, languageSupport.GetNlsString("DIAGNOSIS_UI_RESET"),
                "Reset_Button", (int)UiAction.Action3, "", 770, 5);

            // The reset button is registered with action id (int)UiAction.Action3, the value
            // DiagnosisController.TriggerAction checks before it requests a parameter reset.
            var userRole = userRoleProvider.GetUserRole();
            // Experienced, Regular and Service enable the button. Any other role returned by the
            // provider leaves it disabled.
            var valid = userRole == UserRole.Experienced || userRole == UserRole.Regular || userRole == UserRole.Service;
            resetButton.Enabled = valid;
            // The builder's string form is the finished layout description returned to the caller.
            return layoutBuilder.ToString();
        }
    }
}
