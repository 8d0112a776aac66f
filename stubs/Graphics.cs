// Stand-in for the SmartView viewer: its window, the screen document opened from a view file, and the
// script objects of a screen. Only what the login screen logic and the example call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Graphics.Objects.ScriptObjects;
using Kernel.Logic;

namespace Graphics
{
    public interface IGWindow
    {
        double Width { get; set; }
        double Height { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        string Title { get; set; }
        void Maximize();
        void Minimize();
        void Restore();
        void Close();
        void Print(string title);
    }

    public interface IGDocumentWrapper
    {
        IGWindow getWindow();
        object getScriptGraphicObjectByName(string name);
    }

    public class GWindow : IGWindow, ILogicalUnit
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public string Title { get; set; }
        public string State { get; private set; } = "Normal";

        public void Maximize() { State = "Maximized"; }
        public void Minimize() { State = "Minimized"; }
        public void Restore() { State = "Normal"; }
        public void Close() { State = "Closed"; }
        public void Print(string title) { Console.WriteLine(title); }
    }

    // A screen opened from its view, <screen>.xml beside the program: one object per element, found by name.
    public class GDocument : IGDocumentWrapper
    {
        internal static GDocument LastOpened;
        private readonly GWindow m_Window = new GWindow();
        private readonly Dictionary<string, object> m_Objects = new Dictionary<string, object>();

        public GDocument(string screen)
        {
            foreach (var element in XElement.Load(Path.Combine(AppContext.BaseDirectory, screen + ".xml")).Elements())
            {
                m_Objects[(string)element.Attribute("Name")] = element.Name.LocalName switch
                {
                    "TextBox" => new TextBox(),
                    "Label" => new Label(),
                    "Button" => new Button(),
                    "Bitmap" => new Bitmap(),
                    _ => throw new NotSupportedException(element.Name.LocalName)
                };
            }
            LastOpened = this;
        }

        public IGWindow getWindow() { return m_Window; }
        public object getScriptGraphicObjectByName(string name) { return m_Objects[name]; }
    }
}

namespace Graphics.Objects.ScriptObjects
{
    public interface ITextBox { string Text { get; set; } }
    public interface ILabel { string Text { get; set; } }
    public interface IButton { }
    public interface IBitmap { }

    public class TextBox : ITextBox { public string Text { get; set; } = ""; }
    public class Label : ILabel { public string Text { get; set; } = ""; }
    public class Button : IButton, ILogicalUnit { }
    public class Bitmap : IBitmap { }
}
