/*
 * A tree-node view model that lets the user edit a report's specification text in an editor
 * document, check it, load it from or save it to a file, and send it to the active server. On
 * activation the report is fetched again from the server by its search path, and its text is
 * copied through the Specifications setter, which builds a fresh TextDocument on the UI thread.
 * Edits in that document flow back into the xmlSchema field through the Changed handler. Apply
 * sends a new Report holding the edited text and makes it the stored copy. Undo and IsChanged both
 * compare against that stored copy.
 */
namespace Norlevex.Launcher.ViewModels
{
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using System.Xml.Xsl;

    using Norlevex.DataModel;
    using Caliburn.Micro;
    using Microsoft.Win32;

    using ICSharpCode.AvalonEdit.Document;

    public class ReportViewModel : TreeNodeViewModel
    {
        #region Constructors

        public ReportViewModel(BaseClass dataObject)
            : base(dataObject)
        {
            // The cast yields null when dataObject is not a Report; Load reads the search path
            // from this field.
            this.report = dataObject as Report;
            ImageKey = ImageKeys.ReportIcon;
            CanChange = true;
        }

        #endregion

        #region Properties

        public TextDocument SpecificationsDocument
        {
            get
            {
                return specificationsDocument;
            }

            // The handler is unhooked from the old document before the swap, so edits to a
            // replaced document no longer overwrite xmlSchema; the new document is then hooked so
            // the field follows its text.
            set
            {
                //remove event handler with old TextDocument
                if (specificationsDocument != null)
                {
                    specificationsDocument.Changed -= OnSpecificationsDocumentChanged;
                }

                specificationsDocument = value;

                //set event handler with new TextDocument
               
                if (specificationsDocument != null)
                {
                    specificationsDocument.Changed += OnSpecificationsDocumentChanged;
                }
                
                NotifyOfPropertyChange("SpecificationsDocument");
            }
        }

        public ValidationTypeEnum ValidationType
        {
            get
            {
                return validationType;
            }
            set
            {
                // Setting the same value returns early without raising a change notification.
                if (validationType == value)
                {
                    return;
                }
                validationType = value;
                NotifyOfPropertyChange("ValidationType");
            }
        }

        #region Xml schema

        public string Specifications
        {
            get
            {
                return xmlSchema;
            }

            set
            {
                // Equal text returns early, so the editor's document is not replaced with an
                // identical one.
                if (string.Equals(xmlSchema, value))
                {
                    return;
                }

                xmlSchema = value;

                // The field is set at once, but the document and the notification are created
                // inside Execute.OnUIThread, so the editor gets them on the UI thread even when
                // this setter runs after an await in Load or LoadFile.
                Execute.OnUIThread(
                    () =>
                        {
                            SpecificationsDocument = new TextDocument(xmlSchema);
                            NotifyOfPropertyChange("Specifications");
                        });
                
            }
        }

        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// The field is written directly rather than through the Specifications setter; that keeps
        /// a new document from being built on every edit.
        /// </summary>
        private void OnSpecificationsDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            xmlSchema = SpecificationsDocument.Text;
            NotifyOfPropertyChange("Specifications");
        }

        #endregion

        #region Override Methods

        /// <summary>
        ///   on activation
        /// </summary>
        protected override async void OnActivate()
        {
            // The busy flag is set before the load, and the finally block clears it even when the
            // server call throws.
            SetBusyStatus(true);
            try
            {
                await Load();
            }
            finally
            {
                SetBusyStatus(false);
            }
        }

        private async Task Load()
        {
            // The server copy replaces the cached report and becomes the baseline that Undo
            // restores and IsChanged compares against.
            this.report = await ApplicationContext.ActiveServer.LoadReport(this.report.SearchPath);
            this.Specifications = this.report.Specifications;
        }

        public void ValidateXml()
        {
           // Any other ValidationType value does nothing.
           switch (this.ValidationType)
           {
               case ValidationTypeEnum.Xml:
                   this.ValidateXml(true);
                    break;
               case ValidationTypeEnum.Xsd:
                   this.LoadXsd();
                    break;
               case ValidationTypeEnum.Xsl:
                   this.LoadXsl();
                    break;
               default:
                    return;
           }
        }

        /// <summary>
        /// The report's stored Specifications are used as the input XML and the edited text as the
        /// stylesheet. Both are compiled, and the transform output goes to an in-memory writer.
        /// Only errors produce a message box.
        /// </summary>
        private void LoadXsl()
        {
            XPathDocument myXPathDoc = null;
            XmlReader myXslReader = null;
            XmlTextWriter myXmlWriter = null;

            try
            {
                // Load the XML data
                myXPathDoc = new XPathDocument(XmlReader.Create(new StringReader(report.Specifications)));

                // Compile XSLT stylesheet
                var XslCmpdTrans = new XslCompiledTransform();
                myXslReader = XmlReader.Create(new StringReader(this.SpecificationsDocument.Text));
                XslCmpdTrans.Load(myXslReader);

                // Perform XSLT transformation
                myXmlWriter = new XmlTextWriter(new StringWriter());
                // The null argument list passes no XSLT parameters.
                XslCmpdTrans.Transform(myXPathDoc, null, myXmlWriter);

                // Cleanup
                myXmlWriter.Close();
            }
            catch (XmlException ex)
            {
                MessageBox.Show(ex.Message, Norlevex.Launcher.Properties.Resources.Messagebox_Validation, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (XsltException ex)
            {

                MessageBox.Show(ex.Message, Norlevex.Launcher.Properties.Resources.Messagebox_Validation, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Only failures are shown; a schema that compiles produces no message.
        /// </summary>
        private void LoadXsd()
        {
            try
            {
                // The edited text is read and compiled as a schema. Read throws XmlException on XML
                // that is not well formed, Read and Compile throw XmlSchemaException on a bad schema.
                var schemas = new XmlSchemaSet();
                schemas.Add(XmlSchema.Read(XmlReader.Create(new StringReader(this.SpecificationsDocument.Text)), null));
                schemas.Compile();
            }
            catch (XmlException ex)
            {
                MessageBox.Show(ex.Message, Norlevex.Launcher.Properties.Resources.Messagebox_Validation, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (XmlSchemaException ex)
            {
                MessageBox.Show(ex.Message, Norlevex.Launcher.Properties.Resources.Messagebox_Validation, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool ValidateXml(bool display = true)
        {
            try
            {
                var doc = new XmlDocument();
                // With no resolver, external resources such as DTDs are not fetched, so LoadXml
                // only checks that the text itself is well formed.
                doc.XmlResolver = null;
                doc.LoadXml(this.SpecificationsDocument.Text);

                // Apply passes false to test the text without showing either message box.
                if (display)
                {
                    MessageBox.Show(Norlevex.Launcher.Properties.Resources.Messagebox_ValidationXmlSuccessfull,
                        Norlevex.Launcher.Properties.Resources.Messagebox_Validation,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            catch (XmlException e)
            {
                if (display)
                {
                    MessageBox.Show(e.Message, Norlevex.Launcher.Properties.Resources.Messagebox_Validation,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }

                return false;
            }

            return true;
        }

        

        public async Task SaveFile()
        {
            // The dialog returns null or false when cancelled, and only true goes on to write.
            var saveDialog = new SaveFileDialog
            {
                Filter = Norlevex.Launcher.Properties.Resources.XmlFilter
            };

            bool? result = saveDialog.ShowDialog();

            if (result == true)
            {
                SetBusyStatus(true);
                await SaveFileAsync(saveDialog.FileName);
                SetBusyStatus(false);
            }
        }

        private async Task SaveFileAsync(string path)
        {
            
            // Passing false overwrites an existing file instead of appending to it.
            using (var writer = new StreamWriter(path, false))
            {
                // The editor's current text is written, not the stored report's text.
                this.SpecificationsDocument.WriteTextTo(writer);
            }
        }

        public async Task LoadFile()
        {
            // CheckFileExists and CheckPathExists make the dialog refuse names that do not exist.
            var openDialog = new OpenFileDialog()
                                 {
                                     CheckPathExists = true, 
                                     CheckFileExists = true, 
                                     Filter = Norlevex.Launcher.Properties.Resources.XmlFilter
                                 };
                
            var result = openDialog.ShowDialog();

            if (result == true)
            {
                SetBusyStatus(true);
                try
                {
                    // The text goes through the Specifications setter, so the editor gets a new
                    // document. IsChanged then reports true if the file differs from the stored
                    // report.
                    this.Specifications = await ReadFileAsync(openDialog.FileName);
                }
                finally
                {
                    SetBusyStatus(false);
                }
            }
        }

        private async Task<string> ReadFileAsync(string path)
        {
            // Task.Run moves the blocking file read off the calling thread.
            return await Task.Run(() => File.ReadAllText(path));
        }

        /// <summary>
        /// send the edited specifications to the server
        /// </summary>
        /// <returns>
        /// </returns>
        public override async Task Apply()
        {
            SetBusyStatus(true);
           
            // Badly formed XML triggers a Yes/No warning. No clears the busy flag and stops; Yes
            // sends the text anyway.
            if (!this.ValidateXml(false))
            {
                if (
                    MessageBox.Show(Norlevex.Launcher.Properties.Resources.InvalidXmlWarning, Norlevex.Launcher.Properties.Resources.Messagebox_Warning,MessageBoxButton.YesNo, MessageBoxImage.Warning)
                    == System.Windows.MessageBoxResult.No)
                {
                    SetBusyStatus(false);
                    return;
                }
            }

            // A new Report is built instead of changing the stored one. If UpdateReport throws,
            // this.report keeps the previous text, so Undo and IsChanged still refer to what the
            // server last accepted.
            var report = new Report(this.report.DefaultName,this.report.SearchPath);
            report.Specifications = this.SpecificationsDocument.Text;
            try
            {
                await ApplicationContext.ActiveServer.UpdateReport(report);

                // Once the update succeeds, the sent text becomes the baseline, and IsChanged
                // turns false until the next edit.
                this.report = report;
            }
            finally
            {
                SetBusyStatus(false);
            }

            // Refresh raises change notifications for all properties, so bindings such as
            // IsChanged read their values again.
            Refresh();
        }

        /// <summary>
        /// restore to last validated value
        /// </summary>
        /// <returns>
        /// </returns>
        public override Task Undo()
        {
            // The stored text goes through the setter. For example, a stored "<a/>" with an edited
            // "<a/><" differs from xmlSchema, so the editor is rebuilt with "<a/>"; unedited text
            // returns early.
            this.Specifications = this.report.Specifications;
            this.Refresh();
            // Undo has no asynchronous work, so an already completed task is returned.
            return Task.FromResult(0);
        }

        /// <summary>
        /// true if object must be applied
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                // Both sides may be null. A missing document with a missing report compares equal
                // and gives false; a document with "" against a report with null text gives true.
                return !string.Equals(this.SpecificationsDocument?.Text, this.report?.Specifications);
            }
        }

        #endregion



        #region Fields

        /// <summary>
        /// This is the copy last loaded from or accepted by the server.
        /// </summary>
        private Report report;

        /// <summary>
        /// This mirrors the editor document's text through the Changed handler.
        /// </summary>
        private string xmlSchema;

        private TextDocument specificationsDocument;

        private ValidationTypeEnum validationType;
        #endregion
    }
}
