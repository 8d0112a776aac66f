/*
 * Tests of the login screen logic that drive it the way the viewer does. Each test gets a new
 * instance, so it also gets a screen freshly opened from its view file, a new logic bound to that
 * screen and its own console capture. A login fills the user and password text boxes and fires the
 * button's mouse-up handler. The tests then check the label, the cleared password box, the window
 * state, the printed event lines and the current-user text. Handler registration is tested by
 * calling the logic's non-public raisers through reflection.
 */
using System;
using System.IO;
using System.Reflection;
using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel;
using Kernel.Logic;
using SmartView.CustomLogic;
using Xunit;

// The logic and the viewer stand-in keep static state: the window, the runtime tags, the open screen.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class LoginScreenTests
    {
        /// <summary>
        /// The constructor makes this document the last one opened, so SVGraphics.Close closes this
        /// test's window.
        /// </summary>
        private readonly GDocument m_Document = new GDocument("ScrCFRLoginTpl02");
        private readonly ScrCFRLoginTpl02 m_Logic = new ScrCFRLoginTpl02();
        private readonly StringWriter m_Output = new StringWriter();

        public LoginScreenTests()
        {
            ((IDocumentLogic)m_Logic).Document = m_Document;
            Console.SetOut(m_Output);
        }

        /// <summary>
        /// An unknown name throws from the dictionary lookup, and the wrong interface makes the
        /// cast throw.
        /// </summary>
        private T Object<T>(string name) { return (T)m_Document.getScriptGraphicObjectByName(name); }

        private string CurrentUserText()
        {
            // The tags are fetched again on each call, so this gives the text as it is at the
            // moment of the call.
            return m_Logic.Func____9636833f_9573_42a7_8772_42b98653c786(m_Logic.GetTags9636833f_9573_42a7_8772_42b98653c786()).ToString();
        }

        private void LogIn(string user, string password)
        {
            Object<ITextBox>("TextBox2").Text = user;
            Object<ITextBox>("TextBox1").Text = password;
            m_Logic.Button2_MouseUp(Object<ILogicalUnit>("Button2"));
        }

        [Fact]
        public void LoginWithTheRightPasswordClosesTheScreenAndSetsTheCurrentUser()
        {
            // The tags are taken before the login, yet the last assert expects the new user. So
            // the function must read the tag when called, not when the tags were fetched.
            var tags = m_Logic.GetTags9636833f_9573_42a7_8772_42b98653c786();
            // users.txt must hold admin with password admin and profile Administrator.
            LogIn("admin", "admin");

            Assert.Equal("Login admin successful", Object<ILabel>("Label3").Text);
            Assert.Equal("", Object<ITextBox>("TextBox1").Text);
            Assert.Equal("Closed", ((GWindow)m_Document.getWindow()).State);
            // The trailing newline matters here. "Security: Login: admin - Profile" also contains
            // "Login: admin", but it is followed by a space, not a line end.
            Assert.Contains("Login: admin" + Environment.NewLine, m_Output.ToString());
            Assert.Contains("Security: Login: admin - Profile: Administrator", m_Output.ToString());
            Assert.Equal("Current user: admin", m_Logic.Func____9636833f_9573_42a7_8772_42b98653c786(tags).ToString());
        }

        /// <summary>
        /// users.txt must hold operator with profile Operator, and no line named nobody or with an
        /// empty name. The last case shows an empty user giving two spaces before the dash.
        /// </summary>
        [Theory]
        [InlineData("nobody", "1234", "User not found", "Login failed - User not found: nobody - Profile: ")]
        [InlineData("operator", "wrong", "Password incorrect", "Login failed - Password incorrect: operator - Profile: Operator")]
        [InlineData("", "", "User not found", "Login failed - User not found:  - Profile: ")]
        public void FailedLoginKeepsTheScreenOpenAndTheCurrentUser(string user, string password, string label, string failedEvent)
        {
            // The runtime tags are static, so an earlier successful login may leave admin as the
            // current user. The assert therefore compares with the value captured here, not with a
            // fixed one.
            var currentUser = CurrentUserText();
            LogIn(user, password);

            Assert.Equal(label, Object<ILabel>("Label3").Text);
            Assert.Contains("Security: " + failedEvent + Environment.NewLine, m_Output.ToString());
            Assert.Equal("", Object<ITextBox>("TextBox1").Text);
            Assert.Equal("Normal", ((GWindow)m_Document.getWindow()).State);
            Assert.Equal(currentUser, CurrentUserText());
        }

        [Fact]
        public void StartupAsksForTheStartupServiceClient()
        {
            m_Logic.Startup((ILogicalUnit)m_Document.getWindow());

            // This is Equal rather than Contains, so Startup must print nothing else.
            Assert.Equal("Service client asked for: Startup" + Environment.NewLine, m_Output.ToString());
        }

        [Fact]
        public void ScreenTagsAreNoneAndAHandlerRegisteredTwiceIsCalledOnce()
        {
            Assert.Empty(m_Logic.GetScreenTags9636833f_9573_42a7_8772_42b98653c786());
            Assert.Null(m_Logic.getScreenTagValue("#Tag.Field"));

            int changing = 0, changed = 0;
            // Each delegate is registered twice below, but each must run once per raise.
            ScreenTagChangingHandler onChanging = tag => changing++;
            ScreenTagChangedHandler onChanged = tag => changed++;
            m_Logic.RegisterOnScreenTagChanging(onChanging);
            m_Logic.RegisterOnScreenTagChanging(onChanging);
            m_Logic.RegisterOnScreenTagChanged(onChanged);
            m_Logic.RegisterOnScreenTagChanged(onChanged);
            Raise("OnScreenTagChanging");
            Raise("OnScreenTagChanged");
            Assert.Equal((1, 1), (changing, changed));

            // A single unregister must remove the handler completely, so the counts stay at one.
            m_Logic.UnregisterOnScreenTagChanging(onChanging);
            m_Logic.UnregisterOnScreenTagChanged(onChanged);
            Raise("OnScreenTagChanging");
            Raise("OnScreenTagChanged");
            Assert.Equal((1, 1), (changing, changed));
        }

        private void Raise(string raiser)
        {
            // The raiser must be a non-public instance method taking one string. GetMethod gives
            // null otherwise, and Invoke then fails.
            typeof(ScrCFRLoginTpl02).GetMethod(raiser, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_Logic, new object[] { "Tag" });
        }
    }
}
