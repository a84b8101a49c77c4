namespace oracle.adf.client.windows.excel.client
{
    using System;
    using System.Diagnostics;
    using System.Collections.Generic;
    using Office = Microsoft.Office.Core;
    using Microsoft.Office.Tools.Ribbon;
    
    
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]
    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal AdfdiRibbon AdfdiRibbon
        {
            get
            {
                return this.GetRibbon<AdfdiRibbon>();
            }
        }
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : 
                base(factory)
        {
        }
        Microsoft.Office.Tools.Ribbon.IRibbonExtension Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection.GetRibbon(System.Type customRibbonType)
        {
            return base.GetRibbon(customRibbonType);
        }
        System.Collections.Generic.IList<Microsoft.Office.Tools.Ribbon.IRibbonExtension> Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection.GetRibbonContextCollection(object contextWindow, System.Type customRibbonType)
        {
            return base.GetRibbonContextCollection(contextWindow, customRibbonType);
        }
    }
}
