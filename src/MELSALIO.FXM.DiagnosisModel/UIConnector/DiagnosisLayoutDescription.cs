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
        public static string GetDiagnosisLayoutDescription(
            ILanguageSupport languageSupport,
            IDtmInfoProvider dtmInfoProvider
            )
        {
            var userRoleProvider = new ConfigurationModel.Utilities.UserRoleProvider(dtmInfoProvider);

            var l = new LayoutDescriptionBuilder();

            // get navigation and application area
            l.BeginNavigationArea(true);
            l.AddNavigationAreaEntry("Diagnosis", "0");

            l.BeginApplicationArea();

            // create tabbed area
            var t = l.BeginTabbedContainer("0", languageSupport.GetNlsString("DIAGNOSIS"));
            t.HelpContextId = HelpContexts.IdCount2.ToString(CultureInfo.InvariantCulture);
            t.DisplayTabImage = false;
            //create groups
            var group1 = l.AddGenericView(ref t, "CXM_Status", languageSupport.GetNlsString("DIAGNOSIS_UI_CXM_STATUS"));
            group1.HelpContextId = HelpContexts.IdCount3.ToString(CultureInfo.InvariantCulture);
            //add parameters
            l.AddFdtCaptionControl(ref group1, languageSupport.GetNlsString("CXM_STATUS_GROUP"), "StateGroup", 10, 10);
            var fxmopstate = l.AddFdtComboBoxControl(ref group1, languageSupport.GetNlsString("CXM_MODULE_STATUS"), "FxmOpState", 30, 40);
            fxmopstate.ChoiceCollection = new ChoiceCollectionInfo()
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
            var fxmfbmostate = l.AddFdtComboBoxControl(ref group1, languageSupport.GetNlsString("CANOPEN_BUS_STATUS"), "FxmFBState", 30, 70);
            fxmfbmostate.ChoiceCollection = new ChoiceCollectionInfo()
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
            var fxmfbmohealth = l.AddFdtComboBoxControl(ref group1, languageSupport.GetNlsString("CANOPEN_HEALTH"), "FxmFBHealth", 30, 100);
            fxmfbmohealth.ChoiceCollection = new ChoiceCollectionInfo()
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
            var group2 = l.AddGenericView(ref t, "FXM_Slave_LiveList", languageSupport.GetNlsString("DIAGNOSIS_UI_SLAVE_LIVE_LIST"));
            group2.HelpContextId = HelpContexts.IdCount7.ToString(CultureInfo.InvariantCulture);
            l.AddSeSlaveListDataGridView(ref group2, "", "SlaveList_DataGridView", 5, 5);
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
            var xmlLegend = FxmXmlSerializer.Serialize(legend);
            l.AddSeSlaveListLegendControl(ref group2, "", "CXM_Slave_List_Legend", 475, 5, xmlLegend);
            // Expert Diagnostic Tab
            var group3 = l.AddGenericView(ref t, "CXM_Expert_Diagnostic", languageSupport.GetNlsString("DIAGNOSIS_UI_CXM_EXPERT_DIAGNOSITIC"));
            group3.HelpContextId = HelpContexts.IdCount8.ToString(CultureInfo.InvariantCulture);

            l.AddSeDiagnosisPropertyGrid(ref group3, "", "CommonDiagnosis_PropertyGrid", 5, 5);
            // Reset Button
            var restButton = l.AddFdtButtonControl(ref group3, languageSupport.GetNlsString("DIAGNOSIS_UI_RESET"),
                "Reset_Button", (int)UiAction.Action3, "", 770, 5);

            var userrole = userRoleProvider.GetUserRole();
            var valid = userrole == UserRole.Experienced || userrole == UserRole.Regular || userrole == UserRole.Service;
            restButton.Enabled = valid;
            return l.ToString();
        }
    }
}
