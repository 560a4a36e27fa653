// Stand-in for AvalonEdit (no registry serves it): a text document with change events, and a
// TextEditor control that edits a bindable Document.
namespace ICSharpCode.AvalonEdit.Document
{
    using System;
    using System.IO;

    /// <summary>
    /// Carries no data in this stub, unlike AvalonEdit's, which gives the offset and the removed
    /// and inserted text of the change.
    /// </summary>
    public class DocumentChangeEventArgs : EventArgs
    {
    }

    public class TextDocument
    {
        private string text;

        public TextDocument(string initialText)
        {
            this.text = initialText ?? string.Empty;
        }

        public event EventHandler<DocumentChangeEventArgs> Changed;

        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value ?? string.Empty;
                this.Changed?.Invoke(this, new DocumentChangeEventArgs());
            }
        }

        public void WriteTextTo(TextWriter writer)
        {
            writer.Write(this.text);
        }
    }
}

namespace ICSharpCode.AvalonEdit
{
    using System.Windows;
    using System.Windows.Controls;
    using ICSharpCode.AvalonEdit.Document;

    /// <summary>A plain multi-line text box whose text is the bound Document's.</summary>
    public class TextEditor : TextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
            "Document", typeof(TextDocument), typeof(TextEditor), new PropertyMetadata(null, OnDocumentChanged));

        public TextEditor()
        {
            this.AcceptsReturn = true;
            this.AcceptsTab = true;
            this.TextChanged += (sender, e) =>
            {
                if (this.Document != null && this.Document.Text != this.Text)
                {
                    this.Document.Text = this.Text;
                }
            };
        }

        public TextDocument Document
        {
            get { return (TextDocument)this.GetValue(DocumentProperty); }
            set { this.SetValue(DocumentProperty, value); }
        }

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextEditor)d).Text = ((TextDocument)e.NewValue)?.Text ?? string.Empty;
        }
    }
}
