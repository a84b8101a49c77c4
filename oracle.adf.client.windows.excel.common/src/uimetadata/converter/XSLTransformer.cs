using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using oracle.adf.client.windows.common.ui;
using oracle.adf.client.windows.excel.common.res;

namespace oracle.adf.client.windows.excel.common.uimetadata.converter {
  /// <summary>
  /// XSLTransform transforms an input a stylesheet.
  /// </summary>
  public class XSLTransformer {
    //
    // Data Members
    //

    /// <summary>
    /// The XSLCompiledTransform provided by .NET.
    /// </summary>
    protected XslCompiledTransform m_xslTrans;

    //
    // Constructor
    //

    /// <summary>
    /// Default Constructor.
    /// </summary>
    public XSLTransformer() {
      // Initialize our xsl transform.
      m_xslTrans = new System.Xml.Xsl.XslCompiledTransform();
    }

    //
    // Public Methods
    //

    /// <summary>
    /// Takes an input and transforms it by running a stylesheet.
    /// </summary>
    public string Transform(string stylesheet, string input) {
      try {
        //
        // Create the XPathDocument
        //
        StringReader stringReader = new StringReader(input);
        XmlTextReader inputReader = new XmlTextReader(stringReader);
        // With no resolver, the input cannot pull in outside entities or DTDs while it is parsed.
        inputReader.XmlResolver = null;
        XPathDocument myXPathDoc = new XPathDocument(inputReader);

        XPathNavigator doc = myXPathDoc.CreateNavigator();

        stringReader = new StringReader(stylesheet);
        XmlTextReader xlstReader;
        xlstReader = new XmlTextReader(stringReader);
        // The stylesheet also loads without a resolver, so xsl:include and xsl:import cannot be
        // resolved.
        xlstReader.XmlResolver = null;
        // Loading again on every call replaces whatever stylesheet this instance held before, so
        // one instance should not be shared across threads.
        m_xslTrans.Load(xlstReader);

        // Transform the XSL document.
        StringWriter myWriter = new StringWriter();
        m_xslTrans.Transform(doc, null, myWriter);

        // Write result of transform in a string
        return myWriter.ToString();
      }
      catch (Exception ex) {
        // Every failure is reported to the user and turned into a null return; callers have to
        // check for null.
        MsgUtils.ReportError(ExcelCommonErrors.ErrorUimetadataXsltFailed.Message, ex);
      }
      return null;
    }

    /// <summary>
    /// Takes an input and transforms it by running a stylesheet.
    /// </summary>
    public byte[] Transform(string stylesheet, byte[] input) {
      try {
        //
        // Create the XPathDocument
        //
        MemoryStream ms = new MemoryStream(input);
        XmlTextReader inputReader = new XmlTextReader(ms);
        inputReader.XmlResolver = null;
        XPathDocument myXPathDoc = new XPathDocument(inputReader);

        XPathNavigator doc = myXPathDoc.CreateNavigator();

        StringReader stringReader = new StringReader(stylesheet);
        XmlTextReader xlstReader;
        xlstReader = new XmlTextReader(stringReader);
        xlstReader.XmlResolver = null;
        m_xslTrans.Load(xlstReader);

        // Transform the XSL document.
        MemoryStream myWriter = new MemoryStream();
        // The output is written with the stylesheet's own xsl:output settings, so the bytes follow
        // its declared encoding.
        m_xslTrans.Transform(doc, null, myWriter);

        // Write result of transform in a byte array
        return myWriter.ToArray();
      }
      catch (Exception ex) {
        MsgUtils.ReportError(ExcelCommonErrors.ErrorUimetadataXsltFailed.Message, ex);
      }
      return null;
    }
  }
}
