/*
 * Logic for a login screen. The Document setter binds the window and the named controls, and the
 * properties below read those bindings, so the setter must run before any other member that uses a
 * control or the window. Button2's MouseUp reads a user name from TextBox2 and a password from
 * TextBox1 and calls SVSecurity.Login. It shows the result in Label3, sends a "Security" event and
 * closes the screen on success. The two screen tag events keep their subscribers in delegate
 * fields updated by compare-and-swap loops. A script function builds a "Current user:" text from
 * the CURRENTUSER tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Graphics;
using Kernel;
using Kernel.Tag;
using Kernel.Services;
using Kernel.Logic;
using PHIFunctionLibrary;
using PHIFunctionLibrary.Libs;
using Graphics.Objects.ScriptObjects;
using Kernel.AppClient;

namespace SmartView.CustomLogic
{
    public class ScrCFRLoginTpl02 : IDocumentLogic
    {
        /// <summary>
        /// Static, so every instance shares one window. Each Document assignment replaces it, and
        /// all the static window helpers act on the window bound last.
        /// </summary>
        private static IGWindow m_oWindow;
        private ITextBox m_TextBox2;
        private ITextBox m_TextBox1;
        private IButton m_Button2;
        private IButton m_Button1;
        private ILabel m_Label4;
        private ILabel m_Label2;
        private ILabel m_Label1;
        private IBitmap m_Image1;
        private ILabel m_Label3;
		
		private static bool IsRunningWeb = false;
		
		/// <summary>
		/// Backing delegates for the custom event accessors below; null means no subscribers.
		/// </summary>
		ScreenTagChangingHandler _onScreenTagChanging;
		ScreenTagChangedHandler _onScreenTagChanged;
		
		public IGDocumentWrapper Document
        {
            set 
            {
                // Casting null to an interface succeeds, so a name that finds nothing leaves its
                // field null. An object of another type throws InvalidCastException here.
                m_oWindow = value.getWindow();
                m_TextBox2 = (ITextBox) value.getScriptGraphicObjectByName("TextBox2");
                m_TextBox1 = (ITextBox) value.getScriptGraphicObjectByName("TextBox1");
                m_Button2 = (IButton) value.getScriptGraphicObjectByName("Button2");
                m_Button1 = (IButton) value.getScriptGraphicObjectByName("Button1");
                m_Label4 = (ILabel) value.getScriptGraphicObjectByName("Label4");
                m_Label2 = (ILabel) value.getScriptGraphicObjectByName("Label2");
                m_Label1 = (ILabel) value.getScriptGraphicObjectByName("Label1");
                m_Image1 = (IBitmap) value.getScriptGraphicObjectByName("Image1");
                m_Label3 = (ILabel) value.getScriptGraphicObjectByName("Label3");
            }
        }
		
		#region Documento Atual
        
		private static IGWindow Window
        {
            get { return m_oWindow; }
        }

        /// <summary>
        /// These accessors forward to m_oWindow and throw NullReferenceException if no Document has
        /// been set yet.
        /// </summary>
        private static double Width
        {
            get { return m_oWindow.Width;}
            set { m_oWindow.Width = value; }
        }

        private static double Height
        {
            get { return m_oWindow.Height;}
            set { m_oWindow.Height = value; }
        }
			
		private static double Left
        {
            get { return m_oWindow.Left;}
            set { m_oWindow.Left = value; }
        }

        private static double Top
        {
            get { return m_oWindow.Top;}
            set { m_oWindow.Top = value; }
        }

        private static string Title
        {
            get { return m_oWindow.Title;}
            set { m_oWindow.Title = value; }
        }

        // Maximiza janela
        private static void Maximize()
        {
            m_oWindow.Maximize();
        }

        // Minimiza janela
        private static void Minimize()
        {
            m_oWindow.Minimize();
        }

        // Restaura janela
        private static void Restore()
        {
            m_oWindow.Restore();
        }

        // Fecha janela
        private static void Close()
        {
            m_oWindow.Close();
        }

        // Imprime janela atual
        private static void Print(string title)
        {
            m_oWindow.Print(title);
        }
		#endregion
		
		#region Acesso aos Objetos
		
		private ITextBox TextBox2
        {
            get { return m_TextBox2; }
        }

        private ITextBox TextBox1
        {
            get { return m_TextBox1; }
        }

        private IButton Button2
        {
            get { return m_Button2; }
        }

        private IButton Button1
        {
            get { return m_Button1; }
        }

        private ILabel Label4
        {
            get { return m_Label4; }
        }

        private ILabel Label2
        {
            get { return m_Label2; }
        }

        private ILabel Label1
        {
            get { return m_Label1; }
        }

        private IBitmap Image1
        {
            get { return m_Image1; }
        }

        private ILabel Label3
        {
            get { return m_Label3; }
        }
        #endregion
		
		#region Tags de Tela
		
		public void setScreenTag(string varName, ScriptTagWrapper tag)
        {
        }

        /// <summary>
        /// Always returns null in this class.
        /// </summary>
        public ScriptTagWrapper getScreenTag(string varName)
        {
        	return null;
        }
		
		/// <summary>
		/// Turns an expression such as "#T.A.B" into a runtime name. The part before the first dot,
		/// with "#" removed, is looked up, and only the segment after the last "/" of its full name
		/// is kept; the remaining parts are appended. With a full name "x/y/T1" the result is
		/// "T1.A.B". Any exception, including one from a null lookup result, makes the method
		/// return null.
		/// </summary>
		public object getScreenTagValue(string screenTagExpr)
        { 			
			try
            {
				// Without a dot the whole expression is the tag name.
				string[] screenTagParts = new string[] {screenTagExpr};
				if(screenTagExpr.Contains('.'))
					screenTagParts = screenTagExpr.Split('.');
				var tagFullName = getScreenTag(screenTagParts[0].Replace("#", ""))._Name;
				var screenTag = tagFullName.Split('/').Last();
				if(screenTagParts.Length > 1)
					for(int i=1; i<screenTagParts.Length; i++)
						screenTag += "." + screenTagParts[i];
				
				return ScreenTagItem.NormalizeRuntimeCall(screenTag);
			}
            catch { return null; }
        }
		
		#endregion
		
		#region Eventos do documento atual
		
		#region Eventos ScreenTagChanging
		
		public event ScreenTagChangingHandler ScreenTagChanging
		{
			add
			{
				// Lock-free add: read the field, build the combined delegate, and swap it in only
				// if the field still holds what was read. A concurrent change makes
				// CompareExchange return a different value, and the loop retries with it.
				ScreenTagChangingHandler handler = _onScreenTagChanging;
                ScreenTagChangingHandler tmpHandler;
				do
				{
					tmpHandler = handler;
					ScreenTagChangingHandler newHandler = (ScreenTagChangingHandler)ScreenTagChangingHandler.Combine(tmpHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<ScreenTagChangingHandler>(ref _onScreenTagChanging, newHandler, tmpHandler);
				} while (handler != tmpHandler);
			}
			
			remove
			{
				// Same retry pattern as add, using Delegate.Remove; removing a delegate that is
				// not subscribed leaves the list unchanged.
				ScreenTagChangingHandler handler = _onScreenTagChanging;
                ScreenTagChangingHandler tmpHandler;
				do
				{
					tmpHandler = handler;
					ScreenTagChangingHandler newHandler = (ScreenTagChangingHandler)ScreenTagChangingHandler.Remove(tmpHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<ScreenTagChangingHandler>(ref _onScreenTagChanging, newHandler, tmpHandler);
				} while (handler != tmpHandler);
			}
        }
		
		/// <summary>
		/// Keeps at most one subscription per method and target. With subscribers present it first
		/// drops every entry matching the handler's Method and Target, so registering an equivalent
		/// delegate twice still leaves one copy.
		/// </summary>
		public void RegisterOnScreenTagChanging(ScreenTagChangingHandler handler)
        {
            if (_onScreenTagChanging==null)
            {
                ScreenTagChanging+=handler;
            }
            else
            {
                UnregisterOnScreenTagChanging(handler);
                ScreenTagChanging+=handler;
            }
        }
		
		public void UnregisterOnScreenTagChanging(ScreenTagChangingHandler handler)
        {
            if (_onScreenTagChanging != null)
            {
                // GetInvocationList returns an array snapshot, so removing entries from the event
                // inside this loop does not disturb the iteration.
                foreach (var singleCast in _onScreenTagChanging.GetInvocationList())
                {
                    // Matching on Method and Target also catches separate delegate instances that
                    // wrap the same method on the same object.
                    if (singleCast.Method==handler.Method && singleCast.Target==handler.Target)
                    {
                        ScreenTagChanging -= (ScreenTagChangingHandler)singleCast;
                    }
                }
            }
        }
		
		/// <summary>
		/// Does nothing when nobody is subscribed; otherwise each subscriber receives the tag name
		/// in order.
		/// </summary>
		private void OnScreenTagChanging(string screenTag)
        {
			if(_onScreenTagChanging != null)
				_onScreenTagChanging(screenTag);
		}
		
		#endregion
		
		#region Eventos ScreenTagChanged
		
		/// <summary>
		/// Same compare-and-swap accessors as ScreenTagChanging, over _onScreenTagChanged.
		/// </summary>
		public event ScreenTagChangedHandler ScreenTagChanged
        {
            add
            {
                ScreenTagChangedHandler handler = _onScreenTagChanged;
                ScreenTagChangedHandler tmpHandler;
                do
                {
                    tmpHandler = handler;
                    ScreenTagChangedHandler newHandler = (ScreenTagChangedHandler)ScreenTagChangedHandler.Combine(tmpHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<ScreenTagChangedHandler>(ref _onScreenTagChanged, newHandler, tmpHandler);
                } while (handler != tmpHandler);
            }
            
            remove
            {
                ScreenTagChangedHandler handler = _onScreenTagChanged;
                ScreenTagChangedHandler tmpHandler;
                do
                {
                    tmpHandler = handler;
                    ScreenTagChangedHandler newHandler = (ScreenTagChangedHandler)ScreenTagChangedHandler.Remove(tmpHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<ScreenTagChangedHandler>(ref _onScreenTagChanged, newHandler, tmpHandler);
                } while (handler != tmpHandler);
            }
        }
        
		/// <summary>
		/// Same replace-then-add rule as RegisterOnScreenTagChanging.
		/// </summary>
		public void RegisterOnScreenTagChanged(ScreenTagChangedHandler handler)
        {
            if (_onScreenTagChanged==null)
            {
                ScreenTagChanged+=handler;
            }
            else
            {
                UnregisterOnScreenTagChanged(handler);
                ScreenTagChanged+=handler;
            }
        }
		
		public void UnregisterOnScreenTagChanged(ScreenTagChangedHandler handler)
        {
            if (_onScreenTagChanged != null)
            {
                foreach (var singleCast in _onScreenTagChanged.GetInvocationList())
                {
                    if (singleCast.Method==handler.Method && singleCast.Target==handler.Target)
                    {
                        ScreenTagChanged -= (ScreenTagChangedHandler)singleCast;
                    }
                }
            }
        }
		
		private void OnScreenTagChanged(string screenTag)
        {
			if(_onScreenTagChanged != null)
				_onScreenTagChanged(screenTag);
		}
		#endregion
		
		#endregion
		
		#region Eventos de controles
		
		#region Button2
		
		/// <summary>
		/// The profile is looked up before Login, so the security events carry it for failed
		/// attempts as well.
		/// </summary>
		public void Button2_MouseUp(ILogicalUnit sender)
        {
			var username = TextBox2.Text;
			var password = TextBox1.Text;
			var profile = SVSecurity.GetUserProfile(username);
			
			SVApplications.Output("Login: " + username);
			
			var loginResult = SVSecurity.Login(username, password);
			// Result 0 is success, 1 an unknown user and 2 a wrong password. Any other value
			// leaves Label3 unchanged and sends no event.
			if(loginResult == 0)
			{
				Label3.Text = "Login " + username + " successful";
				SVEvent.Send("Security", "Login: " + username + " - Profile: " + profile);
				// Closes the screen only after the label and the event are set.
				SVGraphics.Close();
			}
			if(loginResult == 1)
			{
				Label3.Text = "User not found";
				SVEvent.Send("Security", "Login failed - User not found: " + username + " - Profile: " + profile);
			}
			if(loginResult == 2)
			{
				Label3.Text = "Password incorrect";
				SVEvent.Send("Security", "Login failed - Password incorrect: " + username + " - Profile: " + profile);
			}
			
			// Runs after every attempt, whatever the result, so the password never stays in the
			// box.
			TextBox1.Text = "";
        }
		
        #endregion
		
		#endregion
		
		#region Funções do Script
		
		/// <summary>
		/// Index 0 is the tag from the matching GetTags method with the same suffix, CURRENTUSER,
		/// so the result reads "Current user: " followed by that tag's value.
		/// </summary>
		public object Func____9636833f_9573_42a7_8772_42b98653c786(ITagProperty[] Dynamic_Tag_Var_For_Script)
        {
        	return (ScriptVar)"Current user: " + Dynamic_Tag_Var_For_Script[0].ValueScript;
        }
		
		public ITagProperty[] GetTags9636833f_9573_42a7_8772_42b98653c786()
        {
            ITagProperty[] arrProps = new ITagProperty[1];
            // The tag reference string is passed as written; the array length of 1 matches the
            // single index read by the function above.
            arrProps[0] = ViewerTagManager.GetTagProperty("CURRENTUSER;0", true);
            return arrProps;
        }
		
		public ITagProperty[] GetScreenTags9636833f_9573_42a7_8772_42b98653c786()
        {
            // The expression uses no screen tags, so an empty array is returned.
            ITagProperty[] arrProps = new ITagProperty[0];
            return arrProps;
        }
		
		#endregion
		
		#region Eventos de Client
		
		/// <summary>
		/// Client startup hands the "Startup" name to RunServiceClientHelper.RunServiceClient.
		/// </summary>
		public void Startup(ILogicalUnit sender)
        {
			RunServiceClientHelper.RunServiceClient("Startup");
        }
        #endregion
    }
}
