// Stand-in for the SmartView viewer: its function library (output, screens, security, events). Users come
// from users.txt beside the program, one "name;password;profile" a line. Only what the login screen calls.
using System;
using System.IO;
using System.Linq;
using Graphics;
using Kernel.Services;

namespace PHIFunctionLibrary
{
    public static class SVApplications
    {
        public static void Output(string text) { Console.WriteLine(text); }
    }

    public static class SVGraphics
    {
        // Closes the screen that the viewer opened last.
        public static void Close() { GDocument.LastOpened?.getWindow().Close(); }
    }
}

namespace PHIFunctionLibrary.Libs
{
    public static class SVSecurity
    {
        private static string[] FindUser(string user)
        {
            return File.ReadLines(Path.Combine(AppContext.BaseDirectory, "users.txt"))
                .Select(line => line.Split(';'))
                .FirstOrDefault(fields => fields.Length == 3 && fields[0] == user);
        }

        public static string GetUserProfile(string user) { return FindUser(user)?[2] ?? ""; }

        // 0 logged in (the user becomes CURRENTUSER), 1 user not found, 2 password incorrect.
        public static int Login(string user, string password)
        {
            var fields = FindUser(user);
            if (fields == null) return 1;
            if (fields[1] != password) return 2;
            ViewerTagManager.RuntimeTags["CURRENTUSER"] = user;
            return 0;
        }
    }

    public static class SVEvent
    {
        public static void Send(string area, string message) { SVApplications.Output(area + ": " + message); }
    }
}
