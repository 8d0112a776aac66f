// Stand-in for the SmartView viewer: its kernel, that is the screen logic's interfaces, the runtime tags and
// the service clients. Only what the login screen logic and the example call.
using System;
using System.Collections.Generic;
using Graphics;
using Kernel.Services;
using Kernel.Tag;

namespace Kernel
{
    public delegate void ScreenTagChangingHandler(string screenTag);
    public delegate void ScreenTagChangedHandler(string screenTag);
}

namespace Kernel.Logic
{
    public interface IDocumentLogic
    {
        IGDocumentWrapper Document { set; }
    }

    public interface ILogicalUnit { }
}

namespace Kernel.Tag
{
    public class ScriptTagWrapper
    {
        public string _Name { get; set; }
    }

    public static class ScreenTagItem
    {
        public static object NormalizeRuntimeCall(string screenTag)
        {
            return ViewerTagManager.RuntimeTags.TryGetValue(screenTag, out var value) ? value : null;
        }
    }

    public interface ITagProperty
    {
        ScriptVar ValueScript { get; }
    }

    public class ScriptVar
    {
        private readonly string m_Text;

        private ScriptVar(string text) { m_Text = text; }

        public static implicit operator ScriptVar(string text) { return new ScriptVar(text); }
        public static ScriptVar operator +(ScriptVar a, ScriptVar b) { return new ScriptVar(a.m_Text + b.m_Text); }
        public override string ToString() { return m_Text; }
    }
}

namespace Kernel.Services
{
    public static class ViewerTagManager
    {
        internal static readonly Dictionary<string, string> RuntimeTags = new Dictionary<string, string> { { "CURRENTUSER", "" } };

        // tag: "NAME;0", the runtime tag NAME.
        public static ITagProperty GetTagProperty(string tag, bool runtime)
        {
            return new RuntimeTagProperty(tag.Split(';')[0]);
        }

        private class RuntimeTagProperty : ITagProperty
        {
            private readonly string m_Name;

            public RuntimeTagProperty(string name) { m_Name = name; }

            public ScriptVar ValueScript { get { return RuntimeTags[m_Name]; } }
        }
    }
}

namespace Kernel.AppClient
{
    public static class RunServiceClientHelper
    {
        public static void RunServiceClient(string name)
        {
            Console.WriteLine("Service client asked for: " + name);
        }
    }
}
