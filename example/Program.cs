// The viewer's part for the login screen: opens it, starts the client, then logs in with a user name line and
// a password line from standard input until the screen closes or the input ends.
using System;
using Graphics;
using Graphics.Objects.ScriptObjects;
using Kernel.Logic;
using SmartView.CustomLogic;

var document = new GDocument("ScrCFRLoginTpl02");
var window = (GWindow)document.getWindow();
var logic = new ScrCFRLoginTpl02();
((IDocumentLogic)logic).Document = document;
logic.Startup(window);
var tags = logic.GetTags9636833f_9573_42a7_8772_42b98653c786();
Console.WriteLine(logic.Func____9636833f_9573_42a7_8772_42b98653c786(tags));

string user;
while (window.State != "Closed" && (user = Console.ReadLine()) != null)
{
    ((ITextBox)document.getScriptGraphicObjectByName("TextBox2")).Text = user;
    ((ITextBox)document.getScriptGraphicObjectByName("TextBox1")).Text = Console.ReadLine() ?? "";
    logic.Button2_MouseUp((ILogicalUnit)document.getScriptGraphicObjectByName("Button2"));
    Console.WriteLine(((ILabel)document.getScriptGraphicObjectByName("Label3")).Text);
    Console.WriteLine(logic.Func____9636833f_9573_42a7_8772_42b98653c786(tags));
}
