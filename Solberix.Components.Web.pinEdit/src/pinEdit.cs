/*
 * An ASP.NET server control that hosts a browser-side HTML editor inside an iframe and carries the
 * edited content across postbacks. Many properties only store settings. OnPreRender turns some of
 * them into client script blocks that run when the editor loads and when the form is submitted.
 * Render checks the editor directory and turns the rest into the iframe's query string. Content
 * goes out HTML-encoded in a hidden textarea whose id is the ClientID plus '_data', and comes back
 * in the hidden field named by HelperID, which the submit script fills. LoadPostData compares the
 * posted value with the copy kept in ViewState under "TEXT", and RaisePostDataChangedEvent then
 * raises Change.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.VisualBasic;


namespace Solberix.Components.Web.pinEdit
{
    /// <summary>
    /// Validators attached to this control read the Text property. The designer treats Change as
    /// the default event and Text as the default property.
    /// </summary>
    [DesignerAttribute(typeof(pinEditDesign)), ToolboxData("<{0}:pinEdit runat=server></{0}:pinEdit>"), ValidationProperty("Text"), DefaultEvent("Change"), DefaultProperty("Text")]
    public class pinEdit : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Lowest number the license check accepts from the two characters at positions 6 and 7 of
        /// the decoded key; a smaller number puts the control in evaluation mode.
        /// </summary>
        private int m_iEditVersionIntern = 40;
        /// <summary>
        /// Content as last set through Text or read from the posted hidden field. Render writes
        /// this field, not the Text getter, into the page, so view-state content that never reached
        /// this field is not what gets rendered.
        /// </summary>
        private string m_sText = "";
        private string m_sLanguage = "EN";
        private enStyle m_enStyle = enStyle.Style3;
        private string m_sFile = "";
        private string m_sDocdir = "";
        private string m_sImagedir = "";
        private enTextMode m_enTextmode = enTextMode.HTMLBody;
        private enHtmlMode m_enHtmlmode = enHtmlMode.Body;
        private string m_sIntelliSenseKey = "";
        private string m_sToolbar = "";
        private string m_sToolbar_default = "T0102036504056466SE06070861SE0910SE1160121314151617625767SE99;T195620212223242526SE27282930SE31323334SE3536;T59383940414243444563SE4647SE48SE49505152SE3768695818;B535455";
        private enReturnMode m_enreturnmode = enReturnMode.BR;
        private bool m_bHasmenu = false;
        private enToolbarConfiguration m_enToolbarConfig = enToolbarConfiguration.Script;
        private string m_sRelativePath = "";
        private string m_sUserCode = "";
        private string m_sRelativePathImage = "";
        private string m_sRelativePathLink = "";
        private string m_sUrlSaveAdapter = "";
        /// <summary>
        /// Render sends the text-module and intellisense adapter URLs only when they differ from
        /// these exact initial strings and are non-empty, so the client keeps its own default for
        /// these values.
        /// </summary>
        private string m_sUrlTMAdapter = "adapter/textmoduleadapter.aspx";
        private string m_sUrlIntellisenseAdapter = "adapter/intellisenseadapter.aspx";
        private bool m_bAutoFocus = true;
        private string m_sEditorPath = "";
        /// <summary>
        /// Set by LoadPostData when the posted content differs from the view-state copy, and
        /// cleared again by RaisePostDataChangedEvent after Change has been raised.
        /// </summary>
        private bool m_bChanged = false;
        public event ChangeEventHandler Change;
        private bool m_bHierarchyBar = false;
        private bool m_bPrettyHtmlFormat = true;
        private bool m_bDebugMode = true;
        private string m_sDialogFilterImage = "gif;jpg;jpeg;png;";
        private string m_sDialogFilterDocment = "htm;html;txt;";
        private string m_sDialogFilterLink = "htm;html;pdf;doc;";
        private string m_sRelativeBaseImageUrl = "";
        private string m_sRelativeBaseLinkUrl = "";
        private string m_sStyleSheetUrl = "";
        private string m_sAbsoluteImageUrl = "";
        private string m_sAbsoluteImagePath = "";
        private string m_sAbsoluteDocUrl = "";
        private string m_sAbsoluteDocPath = "";
        private string m_sAbsoluteTemplateUrl = "";
        private string m_sAbsoluteTemplatePath = "";
        private bool m_bReadOnly = false;
        private bool m_bDocumentView = false;
        private bool m_bAttributeArea = false;
        private bool m_bSyntaxColoring = true;
        private bool m_bIsFirstTableRowHeader = true;
        private string m_sLicenseKey = "";
        private enStartup m_sStartupMode = enStartup.Edit;
        /// <summary>
        /// Boxed evaluation flag. OnPreRender recomputes it on every request as the negation of
        /// checkLicense and casts it back to bool wherever it is read, so the initial true only
        /// matters before the first OnPreRender.
        /// </summary>
        private object m_bIsEv = true;
        private bool m_bCheckDirectory = false;
        private string m_sInlineStyle = "";
        private string m_sDefaultFont = "";
        private string m_sDefaultFontSize = "";
        /// <summary>
        /// Backing field for SupportPostbackByControl; when true, OnPreRender registers the client
        /// editOnBlur function.
        /// </summary>
        private bool m_sSupportPostback = false;
        private string m_sSpellLicenseKey = "";
        private string m_sDictionaryPath = "";
        private string m_sUserDictionaryPath = "";
        private string m_sPDFLicenseKey = "";
        private string m_sPDFServiceUrl = "";
        private string m_sPDFOutputPath = "";
        private string m_sPDFOutputFilename = "";
        private string m_sPDFOutputUrl = "";
        private enPDFPaperSize m_sPDFPaperSize = enPDFPaperSize.Letter;
        /// <summary>
        /// The initial orientation and resolution are the values OnPreRender leaves out of the load
        /// script, so only values different from Portrait and DPI300 reach the client.
        /// </summary>
        private enPDFOrientation m_sPDFOrientation = enPDFOrientation.Portrait;
        private enPDFResolution m_sPDFResolution = enPDFResolution.DPI300;
        private string m_sPDFTitle = "";
        private string m_sPDFAuthor = "";
        private string m_sPDFSubject = "";
        private string m_sPDFCreator = "";
        private string m_sPDFKeyWords = "";
        private string m_sPDFHeader = "";
        private string m_sPDFFooter = "";
        private bool m_sPDFJPEGCompression = true;
        private enPDFUnit m_enPDFUnit = enPDFUnit.inches;
        /// <summary>
        /// Margins and header and footer heights start at 0 and, unlike the string settings, are
        /// always written into the load script, zero included.
        /// </summary>
        private float m_siPDFMarginLeft = 0f;
        private float m_siPDFMarginTop = 0f;
        private float m_siPDFMarginBottom = 0f;
        private float m_siPDFMarginRight = 0f;
        private float m_siPDFHeaderHeight = 0f;
        private float m_siPDFfooterHeight = 0f;
        private bool m_bPDFConvertForm = false;
        private bool m_bPDFConvertLink = false;
        private string m_sPDFOwnerpassword = "";
        private string m_sPDFUserpassword = "";

        /// <summary>
        /// Represents the method that handles the Change event. 
        /// </summary> 
        public delegate void ChangeEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Used in enreturnMode property. 
        /// </summary>         
        public enum enReturnMode
        {
            /// <summary>
            /// BR makes Render append rm=1 to the iframe URL; P appends nothing, so the client's
            /// behaviour without the parameter applies.
            /// </summary>
            BR = 0,
            P = 1
        }

        /// <summary>
        /// When true, OnPreRender registers a client editOnBlur(id) function that runs the same
        /// content update as form submit, copying the editor's content into the hidden field.
        /// </summary>
        [System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(false), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Supports postback of modified content when postback source is i.e. a dropdown control.")]
        public bool SupportPostbackByControl
        {
            get { return m_sSupportPostback; }
            set { m_sSupportPostback = value; }
        }

        /// <summary>
        /// Used in enHtmlMode property.
        /// </summary>        
        public enum enHtmlMode
        {
            /// <summary>
            /// All makes Render append hm=2; Body appends nothing.
            /// </summary>
            Body = 1,
            All = 2
        }

        /// <summary>
        /// Used in enStartupMode property. 
        /// </summary>
        public enum enStartup
        {
            /// <summary>
            /// Edit adds no sm parameter to the iframe URL, Html adds sm=h and Preview adds sm=p.
            /// </summary>
            Edit = 0,
            Html = 1,
            Preview = 2
        }

        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the startup mode."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public enStartup StartupMode
        {
            set { m_sStartupMode = value; }
            get { return m_sStartupMode; }
        }

        /// <summary>
        /// Used in enToolbarConfiguration property.
        /// </summary>        
        public enum enToolbarConfiguration
        {
            /// <summary>
            /// Only ToolbarDesigner lets Render pass the Toolbar string as tb, and only pinToolbar
            /// adds si=1; Script adds neither parameter.
            /// </summary>
            ToolbarDesigner = 0,
            Script = 1,
            pinToolbar = 2
        }

        /// <summary>
        /// Used in PdfOrientation property.
        /// </summary>
        public enum enPDFOrientation
        {
            /// <summary>
            /// Landscape reaches the client as '2'; Portrait is never written into the load script.
            /// </summary>
            Portrait = 1,
            Landscape = 2
        }

        /// <summary>
        /// Used in PdfPaperSize property.
        /// </summary>
        public enum enPDFPaperSize
        {
            /// <summary>
            /// The numeric value, not the name, is written as globalPDFPaperSize, so A4 becomes
            /// '9'. The paper size is sent on every load, including Letter.
            /// </summary>
            Letter = 1,
            Legal = 5,
            A3 = 8,
            A4 = 9
        }

        /// <summary>
        /// Used in PdfResolution property.
        /// </summary>
        public enum enPDFResolution
        {
            /// <summary>
            /// Each value equals its dots-per-inch figure and is sent as that number, e.g. DPI600
            /// as '600'; DPI300 is not sent.
            /// </summary>
            DPI75 = 75,
            DPI150 = 150,
            DPI300 = 300,
            DPI600 = 600,
            DPI1200 = 1200,
            DPI2400 = 2400
        }

        /// <summary>
        /// Used in PdfUnit property.
        /// </summary>
        public enum enPDFUnit
        {
            /// <summary>
            /// OnPreRender writes the matching number 1, 2 or 3 as globalPDFUnit.
            /// </summary>
            inches = 1,
            mm = 2,
            cm = 3
        }

        /// <summary>
        /// Used in DisplayStyle property.
        /// </summary>
        public enum enStyle
        {
            /// <summary>
            /// Render maps each style to a stylesheet name that it passes as the style parameter;
            /// Style2 maps to an empty name.
            /// </summary>
            Style1 = 0,
            Style2 = 1,
            Style3 = 2,
            Style4 = 3
        }

        /// <summary>
        /// Used in TextMode property.
        /// </summary>
        public enum enTextMode
        {
            /// <summary>
            /// Each value selects one client getter in GetUpdateCode. The numbers themselves are
            /// never sent, so their order does not matter there.
            /// </summary>
            Text = 1,
            HTML = 0,
            HTMLBody = 3,
            XHTML = 2,
            XHTMLBody = 6,
            HTMLRelative = 4,
            HTMLBodyRelative = 5
        }

        /// <summary>
        /// Sets or returns the styles used within the editors document. 
        /// </summary> 
        [System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(""), System.ComponentModel.Description("Defines the styles that are used within document.")]
        public string InlineStyle
        {
            // Render wraps this text in a style element inside a head that it places around the
            // content, next to any StyleSheetUrl link.
            set { m_sInlineStyle = value; }
            get { return m_sInlineStyle; }
        }

        /// <summary>
        /// Sets or returns the default font of the editors document. 
        /// </summary>
        [System.ComponentModel.DefaultValue(""), System.ComponentModel.Description("Defines the default font for editors document."), System.ComponentModel.Category("Appearance"), System.ComponentModel.Bindable(false)]
        public string DefaultFont
        {
            // OnPreRender passes font and size together to editSetDefaultFont when either of them
            // is non-empty; the empty one goes as an empty string.
            set { m_sDefaultFont = value; }
            get { return m_sDefaultFont; }
        }

        /// <summary>
        /// Sets or returns the default font size of the editors document. 
        /// </summary>
        [System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Defines the default font size for editors document.")]
        public string DefaultFontSize
        {
            set { m_sDefaultFontSize = value; }
            get { return m_sDefaultFontSize; }
        }

      /// <summary>
      /// Sets or returns the pinEditPDF license key. 
      /// </summary> 
      [System.ComponentModel.DefaultValue(1), System.ComponentModel.Description("Defines the licence key of pinEditPDF."), System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false)]
      public string PDFLicenseKey
      {
         // The value is trimmed with the Visual Basic Trim before it is stored, and OnPreRender
         // writes it into the page script only when it is non-empty.
         set { m_sPDFLicenseKey = Strings.Trim(value); }
         get { return m_sPDFLicenseKey; }
      }        

        /// <summary>
        /// Sets or returns the url of the PDFService. 
        /// </summary> 
        [System.ComponentModel.DefaultValue(1), System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the url of the pdf service."), System.ComponentModel.Category("Behavior")]
        public string PdfServiceUrl
        {
            // Written as globalPDFPage when non-empty.
            set { m_sPDFServiceUrl = Strings.Trim(value); }
            get { return m_sPDFServiceUrl; }
        }

        /// <summary>
        /// Sets or returns the pdf file name. 
        /// </summary> 
        [System.ComponentModel.Description("Defines the name of the pdf file."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false)]
        public string PdfOutputFileName
        {
            // Written as globalPDFFileName when non-empty.
            set { m_sPDFOutputFilename = Strings.Trim(value); }
            get { return m_sPDFOutputFilename; }
        }

        /// <summary>
        /// Sets or returns the physical path where the pdf is created. 
        /// </summary>         
        [System.ComponentModel.DefaultValue(1), System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the physical path where the pdf is created."), System.ComponentModel.Category("Behavior")]
        public string PdfOutputPath
        {
            set
            {
                m_sPDFOutputPath = Strings.Trim(value);
                // Backslashes become forward slashes, so a Windows path D:\pdf\out is stored as
                // D:/pdf/out. No trailing slash is added here, unlike the Absolute paths handled
                // by CheckStringAddSlash.
                m_sPDFOutputPath = m_sPDFOutputPath.Replace("\\", "/");
            }
            get { return m_sPDFOutputPath; }
        }

        /// <summary>
        /// Sets or returns the url where the pdf has been created. 
        /// </summary>          
        [System.ComponentModel.Description("Defines the url where the pdf has been created."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfOutputUrl
        {
            // Written as globalPDFOutputUrl when non-empty.
            set { m_sPDFOutputUrl = Strings.Trim(value); }
            get { return m_sPDFOutputUrl; }
        }

        /// <summary>
        /// Sets or returns the paper size of the pdf document. 
        /// </summary>          
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the paper size of pdf document."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public enPDFPaperSize PdfPaperSize
        {
            set { m_sPDFPaperSize = value; }
            get { return m_sPDFPaperSize; }
        }

        /// <summary>
        /// Sets or returns the orientation of the pdf document. 
        /// </summary>         
        [System.ComponentModel.DefaultValue(1), System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the orientation of pdf document."), System.ComponentModel.Category("Behavior")]
        public enPDFOrientation PdfOrientation
        {
            set { m_sPDFOrientation = value; }
            get { return m_sPDFOrientation; }
        }

        /// <summary>
        /// Sets or returns the resolution pdf document. 
        /// </summary>          
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the resolution of pdf document."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public enPDFResolution PdfResolution
        {
            set { m_sPDFResolution = value; }
            get { return m_sPDFResolution; }
        }

        /// <summary>
        /// Sets or returns the title of the pdf document. 
        /// </summary> 
        [System.ComponentModel.Description("Defines the title of pdf document."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfTitle
        {
            // Each PDF document property in this group goes into the load script only when
            // non-empty after trimming.
            set { m_sPDFTitle = Strings.Trim(value); }
            get { return m_sPDFTitle; }
        }

        /// <summary>
        /// Sets or returns the author of the pdf document. 
        /// </summary>           
        [System.ComponentModel.Description("Defines the author of pdf document."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfAuthor
        {
            set { m_sPDFAuthor = Strings.Trim(value); }
            get { return m_sPDFAuthor; }
        }

        /// <summary>
        /// Sets or returns the subject of the pdf document. 
        /// </summary>        
        [System.ComponentModel.Description("Defines the subject of pdf document."), System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(1)]
        public string PdfSubject
        {
            set { m_sPDFSubject = Strings.Trim(value); }
            get { return m_sPDFSubject; }
        }

        /// <summary>
        /// Sets or returns the creator of the pdf document. 
        /// </summary>      
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the creator of pdf document."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfCreator
        {
            set { m_sPDFCreator = Strings.Trim(value); }
            get { return m_sPDFCreator; }
        }

        /// <summary>
        /// Sets or returns the key words of the pdf document. 
        /// </summary>               
        [System.ComponentModel.Description("Defines the key words of pdf document."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfKeyWords
        {
            set { m_sPDFKeyWords = Strings.Trim(value); }
            get { return m_sPDFKeyWords; }
        }

        /// <summary>
        /// Sets or returns the header of the pdf document. 
        /// </summary>       
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the header of pdf document."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfHeader
        {
            set { m_sPDFHeader = Strings.Trim(value); }
            get { return m_sPDFHeader; }
        }

        /// <summary>
        /// Sets or returns the footer of the pdf document. 
        /// </summary>  
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the footer of pdf document."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string PdfFooter
        {
            set { m_sPDFFooter = Strings.Trim(value); }
            get { return m_sPDFFooter; }
        }

      /// <summary>
      /// Sets or returns the unit of all measures of the pdf document. 
      /// </summary>        
      [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines unit of all measures."), System.ComponentModel.Category("Behavior"), System.ComponentModel.DefaultValue(1)]
      public enPDFUnit PdfUnit
      {
         set { m_enPDFUnit = value; }
         get { return m_enPDFUnit; }
      }

        /// <summary>
        /// Sets or returns the left margin of the pdf document. 
        /// </summary>          
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines left margin of pdf document."), System.ComponentModel.DefaultValue(0), System.ComponentModel.Category("Behavior")]
        public float PdfMarginLeft
        {
            // The number passes through a current-culture string and back before it is stored.
            // OnPreRender later swaps a decimal comma for a point when it writes the value.
            set { m_siPDFMarginLeft = Convert.ToSingle(Strings.Trim(Convert.ToString(value))); }
            get { return m_siPDFMarginLeft; }
        }

        /// <summary>
        /// Sets or returns the top margin of the pdf document. 
        /// </summary>         
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines top margin of pdf document."), System.ComponentModel.DefaultValue(0), System.ComponentModel.Category("Behavior")]
        public float PdfMarginTop
        {
            set { m_siPDFMarginTop = Convert.ToSingle(Strings.Trim(Convert.ToString(value))); }
            get { return m_siPDFMarginTop; }
        }

        /// <summary>
        /// Sets or returns the right margin of the pdf document. 
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines right margin of pdf document."), System.ComponentModel.DefaultValue(0), System.ComponentModel.Category("Behavior")]
        public float PdfMarginRight
        {
            set { m_siPDFMarginRight = Convert.ToSingle(Strings.Trim(Convert.ToString(value))); }
            get { return m_siPDFMarginRight; }
        }

        /// <summary>
        /// Sets or returns the bottom margin of the pdf document. 
        /// </summary>        
        [System.ComponentModel.DefaultValue(0), System.ComponentModel.Description("Defines bottom margin of pdf document."), System.ComponentModel.Bindable(false), System.ComponentModel.Category("Behavior")]
        public float PdfMarginBottom
        {
            set { m_siPDFMarginBottom = Convert.ToSingle(Strings.Trim(Convert.ToString(value))); }
            get { return m_siPDFMarginBottom; }
        }

        /// <summary>
        /// Sets or returns the header height of the pdf document. 
        /// </summary>         
        [System.ComponentModel.Description("Defines header height of pdf document."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(0), System.ComponentModel.Category("Behavior")]
        public float PdfHeaderHeight
        {
            set { m_siPDFHeaderHeight = Convert.ToSingle(Strings.Trim(Convert.ToString(value))); }
            get { return m_siPDFHeaderHeight; }
        }

        /// <summary>
        /// Sets or returns the footer height of the pdf document. 
        /// </summary>         
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines footer height of pdf document."), System.ComponentModel.DefaultValue(0), System.ComponentModel.Category("Behavior")]
        public float PdfFooterHeight
        {
            set { m_siPDFfooterHeight = Convert.ToSingle(Strings.Trim(Convert.ToString(value))); }
            get { return m_siPDFfooterHeight; }
        }

        /// <summary>
        /// Sets or returns a flag indicating if html forms are converted too. 
        /// </summary>         
        [System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(false), System.ComponentModel.Category("Behavior"), System.ComponentModel.Description("Converts html forms to eForms.")]
        public Boolean PdfConvertForm
        {
            // The flag is turned into a string and back before it is stored. OnPreRender writes it
            // into the load script as 1 or 0.
            set { m_bPDFConvertForm = Convert.ToBoolean(Strings.Trim(Convert.ToString(value))); }
            get { return m_bPDFConvertForm; }
        }

        /// <summary>
        /// Sets or returns a flag indicating if html links are converted too.
        /// </summary>           
        [System.ComponentModel.DefaultValue(false), System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false), System.ComponentModel.Description("Converts html links to pdf links.")]
        public Boolean PdfConvertLink
        {
            set { m_bPDFConvertLink = Convert.ToBoolean(Strings.Trim(Convert.ToString(value))); }
            get { return m_bPDFConvertLink; }
        }

        /// <summary>
        /// Sets or returns the password of the document owner. 
        /// </summary>   
        [System.ComponentModel.Description("Defines password of document owner."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Behavior")]
        public string PdfOwnerPassword
        {
            // Written as globalPDFOwnerPassword into the page's script block when non-empty, so
            // the value appears in the page sent to the browser.
            set { m_sPDFOwnerpassword = Strings.Trim(value); }
            get { return m_sPDFOwnerpassword; }
        }

        /// <summary>
        /// Sets or returns the password of the document user. 
        /// </summary>          
        [System.ComponentModel.Description("Defines password of document user."), System.ComponentModel.DefaultValue(""), System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false)]
        public string PdfUserPassword
        {
            // Written as globalPDFUserPassword when non-empty, in the same page script as the
            // owner password.
            set { m_sPDFUserpassword = Strings.Trim(value); }
            get { return m_sPDFUserpassword; }
        }

      /// <summary>
      /// Sets or returns the licence key of pinEdit spell checker. 
      /// </summary> 
      [System.ComponentModel.DefaultValue(1), System.ComponentModel.Description("Defines the licence key of spell checker."), System.ComponentModel.Category("Behavior"), System.ComponentModel.Bindable(false)]
      public string SpellLicenseKey
      {
         // Sent as spk on the iframe URL when non-empty.
         set { m_sSpellLicenseKey = Strings.Trim(value); }
         get { return m_sSpellLicenseKey; }
      }
        
        /// <summary>
        /// Sets or returns the physical path of the dictionary file. 
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the physical path of the dictionary file."), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string SpellDictionaryPath
        {
            set
            {
                m_sDictionaryPath = Strings.Trim(value);
                // Backslashes become forward slashes, as in PdfOutputPath. When this value is
                // non-empty, Render sends it as dp and ignores SpellUserDictionaryPath.
                m_sDictionaryPath = m_sDictionaryPath.Replace("\\", "/");
            }
            get { return m_sDictionaryPath; }
        }
        
        /// <summary>
        /// Sets or returns the physical path of the user dictionary file. 
        /// </summary>          
        [System.ComponentModel.Description("Defines the physical path of the user dictionary file."), System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(1), System.ComponentModel.Category("Behavior")]
        public string SpellUserDictionaryPath
        {
            set
            {
                m_sUserDictionaryPath = Strings.Trim(value);
                // Render sends this as udp only when SpellDictionaryPath is empty; when both paths
                // are empty, a default dictionary under the editor directory is used instead.
                m_sUserDictionaryPath = m_sUserDictionaryPath.Replace("\\", "/");
            }
            get { return m_sUserDictionaryPath; }
        }

        /// <summary>
        /// Sets or returns the LicenseKey to give access to pinEdit. 
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Description("Defines the licence key."), System.ComponentModel.Category("Behavior"), System.ComponentModel.DefaultValue(1)]
        public string LicenseKey
        {
            // Trimmed key that checkLicense decodes in every OnPreRender. An empty key fails the
            // check, which turns on evaluation mode.
            set { m_sLicenseKey = Strings.Trim(value); }
            get { return m_sLicenseKey; }
        }

        /// <summary>
        /// Sets or returns the document view mode. If true the first row of tables is treated as table header. (<th></th>)
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Sets document view."), System.ComponentModel.DefaultValue(true)]
        public Boolean FirstTableRowIsHeader
        {
            // Render sends trh=0 only when this is false.
            set { m_bIsFirstTableRowHeader = value; }
            get { return m_bIsFirstTableRowHeader; }
        }

        /// <summary>
        /// Sets or returns the document view mode. Colors and sizes HTML tags.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Sets document view."), System.ComponentModel.DefaultValue(true)]
        public Boolean HTMLSyntaxColoring
        {
            // Render sends sc=0 only when this is false.
            set { m_bSyntaxColoring = value; }
            get { return m_bSyntaxColoring; }
        }

        /// <summary>
        /// Sets or returns the document view mode. Able edit source code of single attributes and styles.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Sets document view."), System.ComponentModel.DefaultValue(false)]
        public Boolean AttributeArea
        {
            // Render adds aa=1 only when true.
            set { m_bAttributeArea = value; }
            get { return m_bAttributeArea; }
        }

        /// <summary>
        /// Sets or returns the document view mode.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Sets document view."), System.ComponentModel.DefaultValue(false)]
        public Boolean DocumentView
        {
            // Render adds dv=1 only when true.
            set { m_bDocumentView = value; }
            get { return m_bDocumentView; }
        }

        /// <summary>
        /// Sets or returns the read only mode.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Sets read only mode."), System.ComponentModel.DefaultValue(false)]
        public Boolean ReadOnly
        {
            // Render adds ro=1 only when true.
            set { m_bReadOnly = value; }
            get { return m_bReadOnly; }
        }

        /// <summary>
        /// Sets or returns the hierarchy bar status.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Turns hierarchy bar on/off."), System.ComponentModel.DefaultValue(false)]
        public Boolean HierarchyBar
        {
            // Always sent, as hb=1 or hb=0.
            set { m_bHierarchyBar = value; }
            get { return m_bHierarchyBar; }
        }

        /// <summary>
        /// Sets or returns the pretty formatting of moved HTML.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Turns pretty format in HTML mode on/off."), System.ComponentModel.DefaultValue(0)]
        public Boolean PrettyHtmlFormat
        {
            // Always sent, as pfo=1 or pfo=0.
            set { m_bPrettyHtmlFormat = value; }
            get { return m_bPrettyHtmlFormat; }
        }

        /// <summary>
        /// Sets or returns the debug mode.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Turns debug mode on/off. In debug mode the parameter check is on."), System.ComponentModel.DefaultValue(0)]
        public Boolean DebugMode
        {
            // Besides sending dbm=1 or dbm=0, this decides whether IsEditorFolderAvailable
            // actually probes the editor directory or accepts it without a check. The field starts
            // as true.
            set { m_bDebugMode = value; }
            get { return m_bDebugMode; }
        }

        /// <summary>
        /// Sets or returns the file filter for image dialog.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the file filter (extensions) for image dialog."),
        System.ComponentModel.DefaultValue(0)]
        public string DialogFilterImage
        {
            // Sent as dfi when non-empty. The initial value is a semicolon-separated list of
            // extensions.
            set { m_sDialogFilterImage = Strings.Trim(value); }
            get { return m_sDialogFilterImage; }
        }

        /// <summary>
        /// Sets or returns the file filter for open dialog. 
        /// </summary>
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the file filter (extensions) for open dialog."),
        System.ComponentModel.DefaultValue(0)]
        public string DialogFilterDocument
        {
            // Sent as dfd when non-empty.
            set { m_sDialogFilterDocment = Strings.Trim(value); }
            get { return m_sDialogFilterDocment; }
        }

        /// <summary>
        /// Sets or returns the file filter for link dialog. 
        /// </summary>
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the file filter (extensions) for link dialog."),
        System.ComponentModel.DefaultValue(0)]
        public string DialogFilterLink
        {
            // Sent as dfl when non-empty.
            set { m_sDialogFilterLink = Strings.Trim(value); }
            get { return m_sDialogFilterLink; }
        }

        /// <summary>
        /// Sets or returns the image relative base url. Only valid in textmode = HTMLxxxRel.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the full base url to which the image url is relative. Only valid in TextMode = HTMLxxxRel"),
        System.ComponentModel.DefaultValue(0)]
        public string RelativeBaseImageUrl
        {
            // Sent as rpi on the iframe URL when non-empty.
            set { m_sRelativeBaseImageUrl = Strings.Trim(value); }
            get { return m_sRelativeBaseImageUrl; }
        }

        /// <summary>
        /// Sets or returns the link relative base url. Only valid in textmode = HTMLxxxRel.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the full base url to which the link url is relative. Only valid in TextMode = HTMLxxxRel."),
        System.ComponentModel.DefaultValue(0)]
        public string RelativeBaseLinkUrl
        {
            // Sent as rpl on the iframe URL when non-empty.
            set { m_sRelativeBaseLinkUrl = Strings.Trim(value); }
            get { return m_sRelativeBaseLinkUrl; }
        }

        /// <summary>
        /// Sets or returns the editor document stylesheet url.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the url of the editors document style sheet like 'http://myapp/mystyles/mystyle.css'."),
        System.ComponentModel.DefaultValue("")]
        public string StyleSheetUrl
        {
            // Render puts this URL into a link element inside a head that it wraps around the
            // content.
            set { m_sStyleSheetUrl = Strings.Trim(value); }
            get { return m_sStyleSheetUrl; }
        }
        
        /// <summary>
        /// Sets or returns the editor directory. Must be in the same domain.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the URL of the 'editor' directory like 'http://myapp/mycomponents/editor/'. Must be in the same domain as the page that contains the editor."), 
        System.ComponentModel.DefaultValue("")]
        public string EditorDirectory
        {
            // Normalised by CheckStringAddSlash. If left empty, IsEditorFolderAvailable fills it
            // with the application path plus editor/, and every later use in the request sees that
            // value.
            set { m_sEditorPath = CheckStringAddSlash(value); }
            get { return m_sEditorPath; }
        }
        
        /// <summary>
        /// Sets or returns the autofocus mode.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies if focus is set to editor after loading."), System.ComponentModel.DefaultValue(true)]
        public Boolean Autofocus
        {
            // Always sent, as af=1 or af=0.
            set { m_bAutoFocus = value; }
            get { return m_bAutoFocus; }
        }

        /// <summary>
        /// Sets or returns the filename of the save adapter page.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the URL of the save adapter page."),        
        System.ComponentModel.DefaultValue(0)]
        public string SaveAdapterUrl
        {
            // Sent as sa when non-empty.
            set { m_sUrlSaveAdapter = Strings.Trim(value); }
            get { return m_sUrlSaveAdapter; }
        }

        /// <summary>
        /// Sets or returns the filename of the text snippets adapter page.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the URL of the text snippets adapter page."),
        System.ComponentModel.DefaultValue(0)]
        public string TextModuleAdapterUrl
        {
            set { m_sUrlTMAdapter = Strings.Trim(value); }
            get { return m_sUrlTMAdapter; }
        }

        /// <summary>
        /// Sets or returns the filename of the intellisense adapter page.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the URL of the intellisense adapter page."),
        System.ComponentModel.DefaultValue(0)]
        public string IntellisenseAdapterUrl
        {
            set { m_sUrlIntellisenseAdapter = Strings.Trim(value); }
            get { return m_sUrlIntellisenseAdapter; }
        }

        /// <summary>
        /// Specifies the absolute physical path for images(insertion and upload).
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Misc"), System.ComponentModel.Description("Specifies the absolute physical path for images(insertion and upload)."),
        System.ComponentModel.DefaultValue(0)]
        public string AbsoluteImagePath
        {
            // The Absolute paths and URLs all go through CheckStringAddSlash and are written into
            // the load script only when non-empty.
            set { m_sAbsoluteImagePath = CheckStringAddSlash(value); }
            get { return m_sAbsoluteImagePath; }
        }

        /// <summary>
        /// Specifies the absolute URL for images(insertion and upload).
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the absolute URL for images(insertion and upload)."),
        System.ComponentModel.DefaultValue(0)]
        public string AbsoluteImageUrl
        {
            set { m_sAbsoluteImageUrl = CheckStringAddSlash(value); }
            get { return m_sAbsoluteImageUrl; }
        }

        /// <summary>
        /// Specifies the absolute physical path for documents(insertion and upload).
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the absolute physical path for documents(insertion and upload)."),
        System.ComponentModel.DefaultValue(0)]
        public string AbsoluteDocumentPath
        {
            set { m_sAbsoluteDocPath = CheckStringAddSlash(value); }
            get { return m_sAbsoluteDocPath; }
        }

        /// <summary>
        /// Specifies the absolute URL for documents(insertion and upload).
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the absolute URL for documents(insertion and upload)."),
        System.ComponentModel.DefaultValue(0)]
        public string AbsoluteDocumentUrl
        {
            set { m_sAbsoluteDocUrl = CheckStringAddSlash(value); }
            get { return m_sAbsoluteDocUrl; }
        }

        /// <summary>
        /// Specifies the absolute physical path for templates.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the absolute physical path for templates."),
        System.ComponentModel.DefaultValue(0)]
        public string AbsoluteTemplatePath
        {
            set { m_sAbsoluteTemplatePath = CheckStringAddSlash(value); }
            get { return m_sAbsoluteTemplatePath; }
        }

        /// <summary>
        /// Specifies the absolute URL for templates.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Specifies the absolute URL for templates."),
        System.ComponentModel.DefaultValue(0)]
        public string AbsoluteTemplateUrl
        {
            set { m_sAbsoluteTemplateUrl = CheckStringAddSlash(value); }
            get { return m_sAbsoluteTemplateUrl; }
        }

        /// <summary>
        /// Sets or returns the name of the javascript function to update the toolbar dynamically (userCode)
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Allows dynamic, external toolbar definition."),
        System.ComponentModel.DefaultValue(0)]
        public string UserCode
        {
            // Stored untrimmed, unlike most string settings here, and sent as uc when non-empty.
            set { m_sUserCode = value; }
            get { return m_sUserCode; }
        }

        /// <summary>
        /// Sets or returns the use of inline script code (true) or the javascript function to update the toolbar dynamically (false, userCode)
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Use the built-in toolbar designer or a toolbar script in editor/config/config_toolbar.js or an external toolbar (pinToolbar)."),
        System.ComponentModel.DefaultValue(0)]
        public enToolbarConfiguration ToolbarConfiguration
        {
            // Read in Render to decide whether tb or si=1 is sent.
            set { m_enToolbarConfig = value; }
            get { return m_enToolbarConfig; }
        }

        /// <summary>
        /// Sets or returns the visibility of the menu.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Determines if menu is visible. Only available for built-in toolbar (not pinToolbar)"),
        System.ComponentModel.DefaultValue(false)]
        public Boolean Menu
        {
            // Always sent, as me=1 or me=0.
            set { m_bHasmenu = value; }
            get { return m_bHasmenu; }
        }

        /// <summary>
        /// Sets or returns the soft return mode.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Determines if a <br> or a <p> tag is inserted after pressing RETURN."),
        DefaultValue(0)]
        public enReturnMode ReturnMode
        {
            set { m_enreturnmode = value; }
            get { return m_enreturnmode; }
        }

        /// <summary>
        /// Sets the intellisense key.
        /// </summary>           
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Sets the Intellisense key (for example --> . "),
        System.ComponentModel.DefaultValue(0)]
        public string IntellisenseKey
        {
            // Sent as is when non-empty.
            set { m_sIntelliSenseKey = Strings.Trim(value); }
            get { return m_sIntelliSenseKey; }
        }

        /// <summary>
        /// Sets or returns the toolbar settings for editor style pinEdit.css...
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Opens toolbar designer for built-in toolbar."),
        System.ComponentModel.DefaultValue(""), 
        System.ComponentModel.Editor(typeof(ToolbarEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Toolbar
        {
            // Reaches the client only when ToolbarConfiguration is ToolbarDesigner.
            set { m_sToolbar = Strings.Trim(value); }
            get { return m_sToolbar; }
        }

        /// <summary>
        /// Sets or returns the language. e.g. "en" for English and "de" for german. You can define your own interface language.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Sets the language for tooltips, context menus and dialogs for built-in toolbar. Use 'EN' or 'DE' or define your own language."),
        System.ComponentModel.DefaultValue(0)]
        public string Language
        {
            // Always sent as lng, even when empty.
            set { m_sLanguage = Strings.Trim(value); }
            get { return m_sLanguage; }
        }

        /// <summary>
        /// Sets or returns the toolbar style for editor interface.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Appearance"), System.ComponentModel.Description("Sets the toolbar style for built-in toolbar."),
        System.ComponentModel.DefaultValue(0)]
        public enStyle DisplayStyle
        {
            set { m_enStyle = value; }
            get { return m_enStyle; }
        }

        /// <summary>
        /// Sets or returns the file url for editing and saving. Relative paths are allowed, no variables yet (application paths)
        /// </summary>     
        [System.ComponentModel.Editor("System.Web.UI.Design.UrlEditor", typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.DefaultValue(""), System.ComponentModel.Bindable(false), 
        System.ComponentModel.Description("Specifies file url for editing. Must be in the same domain."),
        System.ComponentModel.Category("Action")]
        public string File
        {
            // When non-empty, this is sent as url, and the load script skips writing the hidden
            // textarea content into the editor.
            set { m_sFile = Strings.Trim(value); }
            get { return m_sFile; }
        }

        /// <summary>
        /// Document url for open and save during runtime.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue("files"), System.ComponentModel.Description("Specifies url relative to web application root where documents are accessed when using open/save dialog, i.e. files/user1/"), System.ComponentModel.Editor("System.Web.UI.Design.UrlEditor", typeof(System.Drawing.Design.UITypeEditor)),
        System.ComponentModel.Category("Action")]
        public string DocumentDir
        {
            set
            {
                // At most one leading and one trailing slash are stripped, so /files/user1/ is
                // stored as files/user1. Stripping happens before trimming, so a value with
                // surrounding spaces keeps its slashes. A null value throws here.
                if (value.StartsWith("/")) value = Strings.Right(value, Strings.Len(value) - 1);
                if (value.EndsWith("/")) value = Strings.Left(value, Strings.Len(value) - 1);
                m_sDocdir = Strings.Trim(value);
            }
            get { return m_sDocdir; }
        }

        /// <summary>
        /// Image url for open and save during runtime.
        /// </summary>        
        [System.ComponentModel.Editor("System.Web.UI.Design.UrlEditor", typeof(System.Drawing.Design.UITypeEditor)), System.ComponentModel.Bindable(false),
        System.ComponentModel.Description("Specifies url relative to web application root where images are read and uploaded, i.e. images/"),
        System.ComponentModel.DefaultValue("images"),
        System.ComponentModel.Category("Action")]
        public string ImageDir
        {
            set
            {
                // Same normalisation as DocumentDir; /images/ is stored as images.
                if (value.StartsWith("/")) value = Strings.Right(value, Strings.Len(value) - 1);
                if (value.EndsWith("/")) value = Strings.Left(value, Strings.Len(value) - 1);
                m_sImagedir = Strings.Trim(value);
            }
            get { return m_sImagedir; }
        }

        /// <summary>
        /// Sets or returns the editor content. 
        /// </summary> 
        /// <returns>The editors content.</returns>
        [System.ComponentModel.Bindable(true), System.ComponentModel.DefaultValue(""), System.ComponentModel.Description("The editor content."),
        System.ComponentModel.Category("Action")]
        public string Text
        {
            set
            {
                // Exceptions from the assignment or the view-state update are swallowed, and the
                // field keeps the new value.
                try
                {
                    m_sText = value;
                    // ViewState is written only when the value differs. Because Convert.ToString
                    // turns a missing entry into "", setting "" on a fresh control leaves the
                    // entry null.
                    if (Convert.ToString(ViewState["TEXT"]) != m_sText)
                        ViewState["TEXT"] = m_sText;
                }
                catch (Exception) { ;}
            }
            get
            {
                // A view-state copy takes precedence over the field. After a postback it holds the
                // posted content, and after Render it holds the rendered data, including any head
                // wrapper.
                if (!(ViewState["TEXT"] == null))
                    return (string)ViewState["TEXT"];
                return m_sText;
            }
        }

        /// <summary>
        /// Returns the editor content text. 
        /// </summary> 
        /// <returns>The editors content without html tags.</returns>
        [System.ComponentModel.Browsable(false)]
        public string TextOnly
        {
            // Removes only tag markup. Entities such as "&amp;" and the text inside script or
            // style elements stay in the result.
            get { return System.Text.RegularExpressions.Regex.Replace(Text, "<[^>]*>", ""); }
        }

        /// <summary>
        /// Sets or returns the text mode. Use enTextMode for yours settings. enTextBody for the body content of the edited text.
        /// </summary>        
        [System.ComponentModel.Bindable(false), System.ComponentModel.Category("Action"), System.ComponentModel.Description("Determines what kind of text is read from text property."),
        System.ComponentModel.DefaultValue(0)]
        public enTextMode TextMode
        {
            // Read only when the client update function is built, so it decides which editor
            // getter fills the hidden field on submit.
            set { m_enTextmode = value; }
            get { return m_enTextmode; }
        }
        /// <summary>
        /// Specifies if full html is shown or just body content during html view.
        /// </summary>
        [System.ComponentModel.Bindable(false), System.ComponentModel.DefaultValue(0), System.ComponentModel.Description("Determines if the html body or the complete html content is displayed in editors HTML mode"),
        System.ComponentModel.Category("Appearance")]
        public enHtmlMode HtmlMode
        {
            set { m_enHtmlmode = value; }
            get { return m_enHtmlmode; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Registering for postback makes ASP.NET call LoadPostData on every postback. This is
            // needed because the content arrives under HelperID, not under this control's
            // UniqueID.
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        protected override void OnPreRender(EventArgs e)
        {
            String sScript = "";
            String sSelectCode = "";

            base.OnPreRender(e);

            // The license is rechecked on every render. Any failure inside checkLicense leaves the
            // control in evaluation mode.
            m_bIsEv = (Boolean)(!checkLicense());

            if (Page != null)
            {
                sSelectCode = Page.GetPostBackClientEvent(this, "");

                // The evaluation script is registered once per page and only in evaluation mode.
                if ((!Page.IsClientScriptBlockRegistered("pinEditEvaluation")) && ((Boolean)m_bIsEv == true))
                {
                    // register evaluation version javascript
                    sScript += "<script>" + "\r\n";
                    sScript += "function __editShowEvaluationMessage() {";
                    // The timer waits 600000 ms, which is 10 minutes. The delayed function shows
                    // the alert and then schedules the next one, so the message repeats every 10
                    // minutes.
                    sScript += "  window.setTimeout('__editShowEvaluationMessageDelay()',600000) ;}";
                    sScript += "function __editShowEvaluationMessageDelay(){";
                    sScript += "  alert('Thank you for using pinEdit evaluation !');";
                    sScript += "  __editShowEvaluationMessage();}";
                    sScript += "</script>" + "\r\n";
                    Page.RegisterClientScriptBlock("pinEditEvaluation", sScript);
                }

                // With view state off, neither the submit hook nor the hidden field is registered.
                // The update script checks that the field exists, so such a postback carries no
                // content for this control.
                if (this.EnableViewState)
                {
                    sScript = "__editEditorUpdate('" + this.ClientID + "');";
                    // Each editor adds its own submit statement, keyed by ClientID, that copies
                    // its content into its own hidden field before the form is posted.
                    Page.RegisterOnSubmitStatement(this.ClientID, sScript);
                    // The hidden field starts empty; only the submit or blur script fills it.
                    Page.RegisterHiddenField(HelperID, "");
                }

                // register javascript method to update editor content (html/text)
                if (!Page.IsClientScriptBlockRegistered("pinEditUpdateEvent"))
                {
                    sScript = "<script>";
                    sScript += "function __editEditorUpdate(id) {";
                    // Script blocks are kept once per key, so the update function, and with it the
                    // text mode, browser branch and form id, comes from the first editor on the
                    // page that registers it.
                    sScript += GetUpdateCode();
                    sScript += "}";
                    sScript += "</script>";
                    Page.RegisterClientScriptBlock("pinEditUpdateEvent", sScript);
                }

                // register javascript method to update editor content on blur
                if (SupportPostbackByControl)
                {
                    // Editors that set SupportPostbackByControl register this block under one
                    // shared key, so the first registration is the one kept.
                    sScript = "<script>";
                    sScript += "function editOnBlur(id) {";
                    sScript += "  __editEditorUpdate(id);";
                    sScript += "}";
                    sScript += "</script>";
                    Page.RegisterClientScriptBlock("pinEditBlurEvent", sScript);
                }                

                // The client calls this function once the editor has loaded. It turns the server
                // settings into assignments on the editor object.
                sScript = "<script>";
                // register javascript method to init the editor
                sScript += "function editOnEditorLoadedIntern(objEditor,id) {";
                // An evaluation copy starts the repeating reminder; a licensed copy calls the
                // editor's __editSev method instead.
                if ((Boolean)m_bIsEv)
                    sScript += "__editShowEvaluationMessage();";
                else
                    sScript += "objEditor.__editSev();";

                // The settings are assigned inside a try, so a failing assignment skips the
                // remaining settings but not the content load and default font below the catch.
                sScript += "  try {";

                // Empty paths and URLs are left out, so the client keeps its own values for them.
                if (AbsoluteImageUrl != "")
                    sScript += "  objEditor.globalImageUrlAbsolute = '" + AbsoluteImageUrl + "';";
                if (AbsoluteImagePath != "")
                    sScript += "  objEditor.globalImagePathAbsolute = '" + AbsoluteImagePath + "';";

                if (AbsoluteDocumentUrl != "")
                    sScript += "  objEditor.globalDocumentUrlAbsolute = '" + AbsoluteDocumentUrl + "';";
                if (AbsoluteDocumentPath != "")
                    sScript += "  objEditor.globalDocumentPathAbsolute = '" + AbsoluteDocumentPath + "';";

                if (AbsoluteTemplateUrl != "")
                    sScript += "  objEditor.globalTemplateUrlAbsolute = '" + AbsoluteTemplateUrl + "';";
                if (AbsoluteTemplatePath != "")
                    sScript += "  objEditor.globalTemplatePathAbsolute = '" + AbsoluteTemplatePath + "';";

                // PDF settings
                if (PDFLicenseKey != "")
                    sScript += "  objEditor.globalPDFLicenseKey = '" + PDFLicenseKey + "';";

                if (PdfOutputFileName != "")
                    sScript += "  objEditor.globalPDFFileName = '" + PdfOutputFileName + "';";

                if (PdfServiceUrl != "")
                    sScript += "  objEditor.globalPDFPage = '" + PdfServiceUrl + "';";

                if (PdfOutputPath != "")
                    sScript += "  objEditor.globalPDFOutputPath = '" + PdfOutputPath + "';";

                if (PdfOutputUrl != "")
                    sScript += "  objEditor.globalPDFOutputUrl = '" + PdfOutputUrl + "';";

                // The paper size is always sent as its number, e.g. Letter as '1'.
                sScript += "  objEditor.globalPDFPaperSize = '" + Convert.ToString((int)PdfPaperSize) + "';";

                // Only Landscape is written, as '2'.
                if (PdfOrientation != enPDFOrientation.Portrait)
                    sScript += "  objEditor.globalPDFOrientation = '" + Convert.ToString((int)PdfOrientation) + "';";

                // Only resolutions other than 300 are written, e.g. DPI600 as '600'.
                if (PdfResolution != enPDFResolution.DPI300)
                    sScript += "  objEditor.globalPDFResolution = '" + Convert.ToString((int)PdfResolution) + "';";

                if (PdfTitle != "")
                    sScript += "  objEditor.globalPDFTitle = '" + PdfTitle + "';";

                if (PdfAuthor != "")
                    sScript += "  objEditor.globalPDFAuthor = '" + PdfAuthor + "';";

                if (PdfSubject != "")
                    sScript += "  objEditor.globalPDFSubject = '" + PdfSubject + "';";

                if (PdfCreator != "")
                    sScript += "  objEditor.globalPDFCreator = '" + PdfCreator + "';";

                if (PdfKeyWords != "")
                    sScript += "  objEditor.globalPDFKeyWords = '" + PdfKeyWords + "';";

                if (PdfHeader != "")
                    sScript += "  objEditor.globalPDFHeader = '" + PdfHeader + "';";

                if (PdfFooter != "")
                    sScript += "  objEditor.globalPDFFooter = '" + PdfFooter + "';";

                // Exactly one of these three checks matches any defined unit, so one assignment is
                // emitted.
                if (PdfUnit == enPDFUnit.inches)
                    sScript += "  objEditor.globalPDFUnit = 1;";

                if (PdfUnit == enPDFUnit.cm)
                    sScript += "  objEditor.globalPDFUnit = 3;";

                if (PdfUnit == enPDFUnit.mm)
                    sScript += "  objEditor.globalPDFUnit = 2;";

                // The number is formatted in the server's current culture and any comma is turned
                // into a point, so 2.5 formatted as 2,5 under a German culture becomes 2.5, a
                // valid script number. The value is written without quotes.
                sScript = sScript + "  objEditor.globalPDFMarginLeft = " + Convert.ToString(PdfMarginLeft).Replace(",", ".") + ";";

                sScript = sScript + "  objEditor.globalPDFMarginTop = " + Convert.ToString(PdfMarginTop).Replace(",", ".") + ";";

                sScript = sScript + "  objEditor.globalPDFMarginRight = " + Convert.ToString(PdfMarginRight).Replace(",", ".") + ";";

                sScript = sScript + "  objEditor.globalPDFMarginBottom = " + Convert.ToString(PdfMarginBottom).Replace(",", ".") + ";";

                sScript = sScript + "  objEditor.globalPDFHeaderHeight = " + Convert.ToString(PdfHeaderHeight).Replace(",", ".") + ";";

                sScript = sScript + "  objEditor.globalPDFFooterHeight = " + Convert.ToString(PdfFooterHeight).Replace(",", ".") + ";";

                // The flags are written as the numbers 1 and 0, not as script booleans.
                sScript = sScript + "  objEditor.globalPDFConvertForms = " + ((Convert.ToBoolean(PdfConvertForm)) ? "1" : "0") + ";";

                sScript = sScript + "  objEditor.globalPDFConvertLinks = " + ((Convert.ToBoolean(PdfConvertLink)) ? "1" : "0") + ";";

                if (PdfOwnerPassword != "")
                    sScript += "  objEditor.globalPDFOwnerPassword = '" + PdfOwnerPassword + "';";

                if (PdfUserPassword != "")
                    sScript += "  objEditor.globalPDFUserPassword = '" + PdfUserPassword + "';";

                sScript += "  } catch(Error) {}";

                // Without a File URL, the editor's initial content comes from the hidden textarea
                // that Render writes as the client id plus '_data'.
                if (File == "")
                    sScript += "  objEditor.editWrite(document.getElementById(id + '_data').value);";

                // Both operands are evaluated because the non-short-circuit operator is used; the
                // call goes out when either value is set.
                if (DefaultFont != "" | DefaultFontSize != "")
                    sScript += "  objEditor.editSetDefaultFont('" + DefaultFont + "','" + DefaultFontSize + "');";
                sScript += "}";
                sScript += "</script>";
                // This block is registered under the same key by every editor, so only the first
                // editor's settings make it into the page.
                Page.RegisterClientScriptBlock("pinEditInitInternEvent", sScript);
            }
        }

        /// <summary>
        /// Registers the request of postback data. 
        /// </summary>
        /// <returns>Returns the boolean value true if this control requires any postback data; otherwise, false. </returns>
        /// <param name="postDataKey">The key identifier for the control.</param>
        /// <param name="postCollection">A NameValueCollection of all POST key/value pairs.</param>
        /// <seealso cref="LoadPostData">IPostBackDataHandler.LoadPostData</seealso>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            try
            {
                // A change counts only when a view-state copy exists. A missing posted value is
                // compared as "", so an old value "abc" with no post counts as a change and sets
                // the copy to null.
                if (ViewState["TEXT"] != null && Convert.ToString(ViewState["TEXT"]) != (postCollection[HelperID] ?? ""))
                {
                    ViewState["TEXT"] = postCollection[HelperID];
                    m_bChanged = true;
                }
                // The field takes the posted content whenever the hidden field was present, even
                // when nothing changed.
                if (postCollection[HelperID] != null)
                    m_sText = postCollection[HelperID];
            }
            catch (Exception) { ;}

            // Returning true makes ASP.NET always call RaisePostDataChangedEvent, which decides on
            // its own whether Change fires.
            return true;
        }

        /// <summary>
        /// Raises events based on pending data changes.
        /// </summary>
        /// <seealso cref="RaisePostDataChangedEvent">IPostBackDataHandler.RaisePostDataChangedEvent</seealso>
        public void RaisePostDataChangedEvent()
        {
            // Change fires at most once per postback, and only after LoadPostData found a
            // difference.
            if (m_bChanged)
            {
                if (Change != null)
                    Change(this, new EventArgs());
                m_bChanged = false;
            }
        }

        protected string HelperID
        {
            // The name of the hidden field shared by OnPreRender, the client update script and
            // LoadPostData; a control with ClientID pinEdit1 uses __pinEdit1_State.
            get { return "__" + this.ClientID + "_State"; }
        }

        protected override void Render(HtmlTextWriter ausgabe)
        {
            string sData = null;
            string sFrame = null;
            string sCss = null;

            string sEditorWindow = null;

            // Running this check first also fills an empty EditorDirectory, which the URL below
            // depends on. If the check fails, only an error span is written and no iframe or
            // content is rendered.
            if (!IsEditorFolderAvailable())
            {
                sData = "<span style='border: 1px solid #c0c0c0; padding: 5px;'>";
                sData += "<span style='z-index:10000;font-family: arial;font-size: 12px;color: red'>pinEdit error:&nbsp;&nbsp;</span>";
                sData = sData + "<span style='font-family: arial;font-size: 12px;'>'editor' directory not available in application root or 'EditorDirectory' property at &lt;" + EditorDirectory + "&gt;</span>";
                sData += "</span>";
                ausgabe.Write(sData);
                return;
            }

            // Maps DisplayStyle to the stylesheet name sent as style; Style2 sends an empty name.
            if (DisplayStyle == enStyle.Style1)
                sCss = "Office";
            else if (DisplayStyle == enStyle.Style2)
                sCss = "";
            else if (DisplayStyle == enStyle.Style3)
                sCss = "Office2003";
            else if (DisplayStyle == enStyle.Style4)
                sCss = "Office2003S";

            // Border settings are cleared before AddAttributesToRender, so the iframe gets no
            // border style from this control's border properties.
            BorderStyle = BorderStyle.NotSet;
            BorderWidth = Unit.Pixel(0);

            AddAttributesToRender(ausgabe);

            // With application path /app and an empty EditorDirectory, the URL starts as
            // /app/editor/pinEdit.html?eu=/app/editor/. Parameter values are appended without URL
            // encoding.
            sFrame = EditorDirectory + "pinEdit.html?";

            sFrame = sFrame + "eu=" + EditorDirectory;
            // The context URL and physical application path let the client build absolute
            // addresses and server paths.
            sFrame = sFrame + "&cu=" + GetContextUrl();
            sFrame = sFrame + "&cp=" + getContextPath();

            sFrame = sFrame + "&af=" + ((Autofocus) ? "1" : "0");
            // lng and style are always sent, even when empty.
            sFrame = sFrame + "&lng=" + Language + "&style=" + sCss;
            if (File != "")
                sFrame = sFrame + "&url=" + File;

            if (DocumentDir != "")
                sFrame = sFrame + "&dd=" + DocumentDir;

            if (ImageDir != "")
                sFrame = sFrame + "&id=" + ImageDir;

            // custom toolbar
            if (!(m_sToolbar == "") & m_enToolbarConfig == enToolbarConfiguration.ToolbarDesigner)
                sFrame = sFrame + "&tb=" + m_sToolbar;

            // intellisense
            if (IntellisenseKey != "")
                sFrame = sFrame + "&is=" + IntellisenseKey;

            // html mode
            if (HtmlMode == enHtmlMode.All)
                sFrame = sFrame + "&hm=2";
            // mode
            if (ReturnMode == enReturnMode.BR)
                sFrame = sFrame + "&rm=1";
            // menu
            if (Menu)
                sFrame = sFrame + "&me=1";
            else
                sFrame = sFrame + "&me=0";

            // user code
            if (UserCode != "")
                sFrame = sFrame + "&uc=" + UserCode;

            // save adapter
            if (SaveAdapterUrl != "")
                sFrame = sFrame + "&sa=" + SaveAdapterUrl;

            // toolbar script flag
            if (m_enToolbarConfig == enToolbarConfiguration.pinToolbar) sFrame = sFrame + "&si=1";

            // hb, me, pfo, dbm and af are always sent with 1 or 0, while most other flags are sent
            // only when they differ from the control's initial value.
            if (HierarchyBar)
                sFrame = sFrame + "&hb=1";
            else
                sFrame = sFrame + "&hb=0";

            if (AttributeArea)
                sFrame = sFrame + "&aa=1";

            if (DocumentView)
                sFrame = sFrame + "&dv=1";

            if (RelativeBaseImageUrl != "")
                sFrame = sFrame + "&rpi=" + RelativeBaseImageUrl;

            if (RelativeBaseLinkUrl != "")
                sFrame = sFrame + "&rpl=" + RelativeBaseLinkUrl;

            if (ReadOnly)
                sFrame = sFrame + "&ro=1";

            if (DialogFilterDocument != "")
                sFrame = sFrame + "&dfd=" + DialogFilterDocument;

            if (DialogFilterImage != "")
                sFrame = sFrame + "&dfi=" + DialogFilterImage;

            if (DialogFilterLink != "")
                sFrame = sFrame + "&dfl=" + DialogFilterLink;

            if (PrettyHtmlFormat)
                sFrame = sFrame + "&pfo=1";
            else
                sFrame = sFrame + "&pfo=0";

            if (!FirstTableRowIsHeader)
                sFrame = sFrame + "&trh=0";

            if (!HTMLSyntaxColoring)
                sFrame = sFrame + "&sc=0";

            // Dictionary priority: SpellDictionaryPath as dp, otherwise SpellUserDictionaryPath as
            // udp, otherwise the default dictionary under the editor directory as dp.
            if (SpellDictionaryPath != "")
                sFrame = sFrame + "&dp=" + SpellDictionaryPath;
            else if (SpellUserDictionaryPath != "")
                sFrame = sFrame + "&udp=" + SpellUserDictionaryPath;
            else
            {
                try
                {
                    // If MapPath fails, the exception is swallowed and no dp parameter is sent.
                    string sDictonary_tmp = Page.Server.MapPath(EditorDirectory + "add-on/spell/default.dict");
                    sDictonary_tmp = sDictonary_tmp.Replace("\\", "/");
                    sFrame = sFrame + "&dp=" + sDictonary_tmp;
                }
                catch (Exception) { ;}
            }

            if (SpellLicenseKey != "")
                sFrame = sFrame + "&spk=" + SpellLicenseKey;

            // The enum names are compared as strings; Edit sends nothing.
            if (m_sStartupMode.ToString() != enStartup.Edit.ToString())
            {
                if (m_sStartupMode.ToString() == enStartup.Html.ToString()) sFrame = sFrame + "&sm=h";
                if (m_sStartupMode.ToString() == enStartup.Preview.ToString()) sFrame = sFrame + "&sm=p";
            }

            // The adapter URLs are sent only when they are neither empty nor the initial default.
            if (TextModuleAdapterUrl != "adapter/textmoduleadapter.aspx" && TextModuleAdapterUrl != "")
                sFrame = sFrame + "&ta=" + TextModuleAdapterUrl;

            if (IntellisenseAdapterUrl != "adapter/intellisenseadapter.aspx" && IntellisenseAdapterUrl != "")
                sFrame = sFrame + "&ia=" + IntellisenseAdapterUrl;

            if (DebugMode)
                sFrame = sFrame + "&dbm=1";
            else
                sFrame = sFrame + "&dbm=0";

            // The iframe is named by ClientID; the client update script finds it with
            // getElementById using that same id.
            ausgabe.AddAttribute("src", sFrame);
            ausgabe.AddAttribute("name", this.ClientID);
            ausgabe.AddAttribute("frameborder", "0");
            ausgabe.AddAttribute("value", "Needed");
            ausgabe.AddStyleAttribute("overflow", "hidden");
            // Width and Height are written in Unit notation, e.g. 500px; an unset Unit writes an
            // empty attribute.
            ausgabe.AddAttribute("width", Width.ToString());
            ausgabe.AddAttribute("height", Height.ToString());
            ausgabe.RenderBeginTag("iframe");
            ausgabe.RenderEndTag();
            // iframe.contentWindow for IE6 > IE6
            // or
            // iframe.window for IE5
            // or
            // iframe for (others?)
            if ((Strings.Left(Strings.UCase(Page.Request.Browser.Type), 2) == "IE") & Page.Request.Browser.MajorVersion == 5 & Page.Request.Browser.MinorVersion == 0d)
                sEditorWindow = "window";
            else
                sEditorWindow = "contentWindow";

            // data
            sData = "";

            sCss = "";
            // With a stylesheet URL of s.css and content <p>x</p>, the data becomes a head holding
            // the link element followed by <body><p>x</p></body>. Without either style setting,
            // the content is used as is.
            if (m_sStyleSheetUrl != "")
                sCss = sCss + "<link rel='stylesheet' type='text/css' href='" + m_sStyleSheetUrl + "'> ";
            if (m_sInlineStyle != "")
                sCss = sCss + "<style type='text/css'>" + m_sInlineStyle + "</style>";
            if (m_sStyleSheetUrl != "" | m_sInlineStyle != "")
                sCss = "<head>" + sCss + "</head>";

            if (sCss != "")
                sData = sCss + "<body>" + m_sText + "</body>";
            else
                sData = m_sText;

       
            // The rendered data, wrapper included, becomes the view-state copy, so the next
            // LoadPostData compares the posted content against it.
            if (Convert.ToString(this.ViewState["TEXT"]) != sData)
                this.ViewState["TEXT"] = sData;
            // fix for tinymce textarea for some systems
            if (sData.IndexOf("</textarea>") != 0)
            {
                // Both letter cases of the closing textarea tag are replaced by a marker string
                // before encoding.
                sData = sData.Replace("</textarea>", "###TEXTAREA###");
                sData = sData.Replace("</TEXTAREA>", "###TEXTAREA###");
            }

            // store editor content in hidden textarea
            sData = HttpUtility.HtmlEncode(sData);
            // HtmlEncode turns markup into entities inside the hidden textarea; the browser
            // decodes them again when the load script reads its value.
            sData = "" + "<textarea style='visibility:hidden' id='" + this.ClientID + "_data'>" + sData + "</textarea>";
            ausgabe.Write(sData);
        }

        private string ReadFileFromUrl(string sUrl)
        {
            System.Net.HttpWebRequest oRequest;
            System.Net.HttpWebResponse oResponse;
            string sResponse = "1";
            try
            {
                // Only non-https URLs are fetched; https returns the marker "https", which counts
                // as a successful read because it is non-empty.
                if (!sUrl.ToLower().StartsWith("https"))
                {
                    oRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sUrl);
                    oRequest.Method = "GET";
                    // Timeout is in milliseconds, so the request waits up to 10 seconds.
                    oRequest.Timeout = 10000;
                    oResponse = (System.Net.HttpWebResponse)oRequest.GetResponse();
                    System.IO.StreamReader objStreamReader = new System.IO.StreamReader(oResponse.GetResponseStream());
                    sResponse = objStreamReader.ReadToEnd();
                    objStreamReader.Close();
                    oResponse.Close();
                    oRequest.Abort();
                }
                else
                {
                    sResponse = "https";
                }
            }
            catch (Exception){
                // Any failure, including a relative URL that WebRequest.Create rejects, yields "",
                // which callers read as not found.
                sResponse = "";
            }
            return sResponse;
        }

        /// <summary>
        /// Decides whether the editor directory holds pinEdit.html and fills EditorDirectory with
        /// the application path plus editor/ when it is empty. With DebugMode off, it accepts the
        /// directory without any check. With it on, an empty directory is checked on disk, and a
        /// set directory is fetched over HTTP first and then read through MapPath.
        /// </summary>
        private Boolean IsEditorFolderAvailable()
        {
            String file = "";
            String sAppPath = "";

            try
            {
                sAppPath = Page.Request.ApplicationPath;
            }
            catch
            {
                sAppPath = "";
            }
           
            // An application path /app becomes /app/, so the default editor directory becomes
            // /app/editor/ after the setter adds its slash.
            if(!sAppPath.EndsWith("/"))
                sAppPath = sAppPath + "/";

            try
            {
                if (EditorDirectory == "")
                {
                    if (DebugMode)
                    {
                        // An empty directory in debug mode is checked on disk under the physical
                        // application root. If the file is missing, control falls through to the
                        // final false.
                        file = Page.Request.PhysicalApplicationPath + "editor\\pinEdit.html";
                        
                        if (System.IO.File.Exists(file))
                        {                            
                            EditorDirectory = sAppPath + "editor";
                            return true;
                        }
                            
                    }
                    else
                    {
                        EditorDirectory = sAppPath + "editor";
                        return true;
                    }
                   
                }
                else
                {
                    if (DebugMode)
                    {
                        file = EditorDirectory + "pinEdit.html";
                        // A relative directory such as /app/editor/ is not an absolute URI, so the
                        // fetch returns "" and the file-system read below decides instead.
                        object oData = ReadFileFromUrl(file);
                        if (Convert.ToString(oData) != "")
                        {
                            return true;
                        }
                        else
                        {
                            string oData2 = "";
                            // A missing or unreadable file makes MapPath or the reader throw, and
                            // the catch turns that into false; otherwise the directory counts as
                            // available.
                            string sFile = Page.Server.MapPath(EditorDirectory + "pinEdit.html");
                            System.IO.StreamReader sReader = new System.IO.StreamReader(sFile);
                            oData2 = sReader.ReadToEnd();
                            sReader.Close();
                           
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }                   
                }
            }
            catch
            {
            }
            return false;
        }

        private object getContextPath()
        {
            // Backslashes become forward slashes, so C:\inetpub\app\ is sent as C:/inetpub/app/.
            return Page.Request.PhysicalApplicationPath.Replace("\\", "/");
        }

        private string GetContextUrl()
        {
            string sUrl = "";
            string sPort;

            try
            {
                // protocol
                sPort = "";
                // Only port 80 is omitted, so an https request on port 443 still gets :443. Port
                // 8080 with application path /app gives scheme, host, :8080 and then /app/.
                if (Page.Request.Url.Port != 80) sPort = ":" + Convert.ToString(Page.Request.Url.Port);

                if (Page.Request.IsSecureConnection)
                    sUrl = "https" + Uri.SchemeDelimiter + Page.Request.Url.Host + sPort + Page.Request.ApplicationPath;
                else
                    sUrl = "http" + Uri.SchemeDelimiter + Page.Request.Url.Host + sPort + Page.Request.ApplicationPath;
            }
            catch (Exception)
            {              
                sUrl = "";
            }

            // After a failure, the empty result becomes a lone slash.
            if (!sUrl.EndsWith("/")) sUrl += "/";

            return sUrl;
        }

        private string CheckStringAddSlash(string value)
        {
            string sTemp = "";

            sTemp = Strings.Trim(value);
            // A doubled backslash is replaced first, so a UNC path \\server\share becomes
            // /server/share. Remaining single backslashes then become slashes, turning C:\data\img
            // into C:/data/img.
            sTemp = sTemp.Replace("\\\\", "/");
            sTemp = sTemp.Replace("\\", "/");

            // Non-empty results get a trailing slash, so C:/data/img becomes C:/data/img/. An
            // empty input stays empty.
            if (sTemp != "" & !sTemp.EndsWith("/"))
                sTemp = sTemp + "/";

            return sTemp;
        }

        private object GetUpdateCode()
        {
            string sCode;
            string sReturn = "";
            string sWindow = "";
            System.Web.UI.Control oControl;

            // get code
            sCode = "";

            // Each defined TextMode value selects one client getter; for example, HTMLBody selects
            // editGetBodyHtml. A value outside the enum leaves the getter empty.
            if (m_enTextmode == enTextMode.HTML)
            {
                sCode = ".editGetHtml()";
            }
            else if (m_enTextmode == enTextMode.Text)
            {
                sCode = ".editGetText()";
            }
            else if (m_enTextmode == enTextMode.XHTML)
            {
                sCode = ".editGetXHtml()";
            }
            else if (m_enTextmode == enTextMode.HTMLBody)
            {
                sCode = ".editGetBodyHtml()";
            }
            else if (m_enTextmode == enTextMode.HTMLRelative)
            {
                sCode = ".editGetHtmlRel()";
            }
            else if (m_enTextmode == enTextMode.HTMLBodyRelative)
            {
                sCode = ".editGetBodyHtmlRel()";
            }
            else if (m_enTextmode == enTextMode.XHTMLBody)
            {
                sCode = ".editGetXHtmlBody()";
            }

            // Browser types starting with IE at version 5.0 reach the editor through the iframe's
            // window property; every other browser uses contentWindow.
            if ((Strings.Left(Strings.UCase(Page.Request.Browser.Type), 2) == "IE") & Page.Request.Browser.MajorVersion == 5 & Page.Request.Browser.MinorVersion == 0d)
                sWindow = "window";
            else
                sWindow = "contentWindow";

            // IE browsers look the hidden field up by id, while other browsers reach it by name
            // through the form found below.
            if ((Strings.Left(Strings.UCase(Page.Request.Browser.Type), 2) == "IE"))
            {
                sReturn = "if(document.getElementById('__' + id + '_State')) ";
                sReturn = "if(document.getElementById('__' + id + '_State')) " + "document.getElementById('__' + id + '_State').value = document.getElementById(id)." + sWindow + sCode + ";";
            }
            else
            {
                oControl = this;
                // Walks up the parent chain to the enclosing server form whose ClientID names the
                // form in script. The control must sit inside an HtmlForm; otherwise the walk
                // reaches a null parent and throws.
                do
                {
                    oControl = oControl.Parent;
                }
                while (oControl.GetType() != typeof(System.Web.UI.HtmlControls.HtmlForm));
                // With a form ClientID of form1, the generated script evaluates
                // document.forms['form1'] followed by __, the id and _State, and then assigns the
                // editor getter's result to that field's value.
                sReturn = "if(eval(\"document.forms['" + oControl.ClientID + "'].__\" + id + \"_State\")) " + "eval(\"document.forms['" + oControl.ClientID + "'].__\" + id + \"_State.value = document.getElementById('\" + id + \"')." + sWindow + sCode + "\");";
            }
            return sReturn;
        }

        private Boolean checkLicense()
        {
            Int32 i;
            Int64 iChar;
            string sTemp = "";
            try
            {
                // The key is read as two-digit hexadecimal pairs, and each pair is XORed with 15
                // and turned into one character. A key of odd length makes the last Substring
                // throw, and the check fails.
                for (i = 0; i <= m_sLicenseKey.Length - 1; i = i + 2)
                {
                    iChar = Convert.ToInt64(m_sLicenseKey.Substring(i, 2), 16);
                    sTemp = sTemp + Convert.ToChar(Convert.ToInt32(iChar ^ 15));
                }

                // A decoded text shorter than four characters throws here and fails through the
                // catch, as does an empty key.
                if ((sTemp.Substring(0, 4) != "EDIT"))
                    return false;

                // The decoded text must be at least eight characters long and hold digits at
                // positions 6 and 7. Those two digits read as a number must reach
                // m_iEditVersionIntern, so 41 passes and 39 fails.
                if ((Convert.ToInt32(sTemp.Substring(6, 2)) < m_iEditVersionIntern))
                    return false;
            }
            catch (Exception)
            {
                // Any parse or length failure counts as an unlicensed key rather than an error.
                return false;
            }

            return true;
        }
    }
}
