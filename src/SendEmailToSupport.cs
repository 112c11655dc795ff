/*
 * Opens the mail app with a prefilled support address and subject.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SendEmailToSupport : MonoBehaviour
{
    public string appName = "appName";

    public void SendEmail()
    {
        string email = "support@studio.example";
        string subject = MyEscapeURL("Feedback on " + appName);
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL turns spaces into plus signs, which mail clients show literally, so they are
        // replaced with %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
