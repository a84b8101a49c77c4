/*
 * Exposes an ADFdi workbook's settings as properties over two stores: the workbook metadata and
 * the startup information read from the parameter sheet. Most setters read the metadata's Workbook
 * object, change one field and assign the object back through the metadata's Workbook setter. The
 * web application root is mirrored into the startup information whenever it is set, including once
 * in the constructor, so the two stores agree. Changes to ApplicationHomeFolder and Project are
 * announced through SettingChanged, and only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using oracle.adf.client.windows.excel.common.uimetadata;
using oracle.adf.client.windows.common.util;
using oracle.adf.client.windows.excel.common.res;
using oracle.adf.client.windows.excel.common.util;
using oracle.adf.client.windows.excel.common.compdef;
using oracle.adf.client.windows.common.logging;


namespace oracle.adf.client.windows.excel.common.workbook
{
    /// <summary>
    /// This contains the settings for an ADFdi enabled workbook. The instance
    /// of this class is owned by AppWorkbookService
    /// </summary>
    public class WorkbookSettings
    {
        public const string PropertyName_ApplicationHomeFolder = "ApplicationHomeFolder";
        public const string PropertyName_Project               = "Project";

        private WorkbookMetadata m_workbookMetadata;
        private WorkbookStartupInfo m_startupInfo;

        public WorkbookSettings(WorkbookMetadata workbookMD, WorkbookStartupInfo startupInfo)
        {
            // Both fields must be assigned before WebAppRoot is set, because its setter writes to
            // each of them; that assignment copies the parameter sheet's application root into the
            // metadata and writes the same value back to the sheet.
            m_workbookMetadata = workbookMD;
            m_startupInfo = startupInfo;
            WebAppRoot = m_startupInfo.AppRoot;
        }


        #region public properties

        public String ApplicationHomeFolder
        {
            // the add-in's override (automated runs) wins over the workbook's own folder
            get { return string.IsNullOrEmpty(m_startupInfo.AppHomeOverride) ? m_workbookMetadata.Workbook.ApplicationHomeFolder : m_startupInfo.AppHomeOverride; }
            // The setter changes only the workbook's own folder and compares against that folder.
            // While AppHomeOverride is non-empty, the getter keeps returning the override, and the
            // event still reports the workbook's value.
            set
            {
                Workbook workbook = m_workbookMetadata.Workbook;
                String oldValue = workbook.ApplicationHomeFolder;
                workbook.ApplicationHomeFolder = value;
                m_workbookMetadata.Workbook = workbook;
                OnRaiseSettingChanged(new WorkbookSettingChangedEventArgs(
                    PropertyName_ApplicationHomeFolder, oldValue, workbook.ApplicationHomeFolder));
            }
        }

        public String WorkbookID
        {
            get { return m_workbookMetadata.Workbook.WorkbookID; }
            set { Workbook tmpWorkbook = m_workbookMetadata.Workbook; tmpWorkbook.WorkbookID = value; m_workbookMetadata.Workbook = tmpWorkbook; }
        }

        public String Project
        {
            // Workbook.Project must be non-null, because both the getter and the setter read its
            // Value.
            get { return m_workbookMetadata.Workbook.Project.Value; }
            set
            {
                Workbook workbook = m_workbookMetadata.Workbook;
                String oldValue = workbook.Project.Value;
                workbook.Project.Value = value;
                m_workbookMetadata.Workbook = workbook;
                // The new value passed is the Project's string Value, so IsChanged
                // compares a string with a string.
                OnRaiseSettingChanged(new WorkbookSettingChangedEventArgs(
                    PropertyName_Project, oldValue, workbook.Project.Value));
            }
        }

        /// <summary>
        /// This override should never be called externally for remote as it
        /// gets set based on the preferences.
        /// </summary>
        public String RemoteServletPath
        {
            get { return m_workbookMetadata.Workbook.RemoteServletPath; }
            set { Workbook tmpWorkbook = m_workbookMetadata.Workbook; tmpWorkbook.RemoteServletPath = value; m_workbookMetadata.Workbook = tmpWorkbook; }
        }

        public ToolbarMenu RuntimeRibbonTabDef
        {
            get 
            {
                // The getter has a side effect: when no toolbar menu is stored, it creates a
                // default runtime ribbon definition and saves it into the metadata, so later reads
                // return that stored definition.
                if (m_workbookMetadata.Workbook.ToolbarMenu == null)
                {
                    Workbook tmpWorkbook = m_workbookMetadata.Workbook;
                    tmpWorkbook.ToolbarMenu = ComponentUtils.CreateRuntimeRibbonDef();
                    m_workbookMetadata.Workbook = tmpWorkbook;
                }
                return m_workbookMetadata.Workbook.ToolbarMenu; 
            }
            set { Workbook tmpWorkbook = m_workbookMetadata.Workbook; tmpWorkbook.ToolbarMenu = value; m_workbookMetadata.Workbook = tmpWorkbook; }
        }

        /// <summary>
        /// Size of the login window. This will be needed by the platform
        /// in order to show the splashscreen.
        /// </summary>
        public WindowSize LoginWindowSize
        {
            get { return m_workbookMetadata.Workbook.Login.WindowSize; }
            set { Workbook tmpWorkbook = m_workbookMetadata.Workbook; tmpWorkbook.Login.WindowSize = value; m_workbookMetadata.Workbook = tmpWorkbook; }
        }

        public String WebAppRoot
        {
            get { return m_workbookMetadata.Workbook.WebAppRoot; }
            // The application root is written to both the metadata and the startup information,
            // which keeps the parameter sheet in step with the workbook metadata.
            set { Workbook tmpWorkbook = m_workbookMetadata.Workbook; tmpWorkbook.WebAppRoot = value; m_startupInfo.AppRoot = value;  m_workbookMetadata.Workbook = tmpWorkbook; }
        }

        public String WebPagesFolder
        {
            get { return m_workbookMetadata.Workbook.WebPagesFolder; }
            set { Workbook tmpWorkbook = m_workbookMetadata.Workbook; tmpWorkbook.WebPagesFolder = value; m_workbookMetadata.Workbook = tmpWorkbook; }
        }


        public String FullWebPagesFolder
        {
            // Built from the ApplicationHomeFolder property, so an override home folder also
            // changes this path.
            get { return FileUtils.Combine(ApplicationHomeFolder, WebPagesFolder); }
        }


        /// <summary>
        /// Get/set the local Workbook instance, which represents
        /// desktop-saved content. The setter alone does not push this content
        /// on disk: the owner of this object is supposed to save meta-data
        /// caches to disk.
        /// </summary>
        public Workbook Workbook
        {
            get { return m_workbookMetadata.Deserialize(typeof(Workbook)) as Workbook; }
            // value must not be null, because it is stored first and its WebAppRoot is then copied
            // into the startup information, as the WebAppRoot setter does.
            set
            {
                m_workbookMetadata.Workbook = value;
                m_startupInfo.AppRoot = value.WebAppRoot;
            }
        }

        public List<WorkbookParameter> WorkbookParameters
        {
            // Builds a new list on each call, so adding to it or removing from it does not change
            // the metadata; a null parameter array gives an empty list.
            get
            {
                WorkbookParameter[] paramArray = m_workbookMetadata.Workbook.Parameters;
                List<WorkbookParameter> paramList = new List<WorkbookParameter>();
                if (paramArray != null)
                {
                    paramList.AddRange(paramArray);
                }
                return paramList;
            }
        }

        #endregion

        #region Event handling

        private EventHandler<WorkbookSettingChangedEventArgs> m_settingChangedEventHandler;

        public event EventHandler<WorkbookSettingChangedEventArgs> SettingChanged
        {
            // Synchronized add and remove lock on this instance, so two concurrent subscriptions
            // cannot lose a delegate in the read-modify-write of += and -=.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.m_settingChangedEventHandler += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.m_settingChangedEventHandler -= value; }
        }

        private void OnRaiseSettingChanged(WorkbookSettingChangedEventArgs e)
        {
            // The delegate is copied into a local first, so a subscriber removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke. The
            // event is skipped when IsChanged reports equal values.
            EventHandler<WorkbookSettingChangedEventArgs> handler = m_settingChangedEventHandler;
            if ((handler != null) && e.IsChanged())
            {
                handler(this, e);
            }            
        }

        #endregion

    }

}
