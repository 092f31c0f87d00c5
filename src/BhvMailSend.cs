/*
 * Sends a feedback email from UI input fields through an SMTP client, using a two-state machine of
 * IDLE and SENDING. In IDLE the send button is enabled only while the sender address and message
 * look valid. Send builds the message from the fields plus application and device details and
 * starts an asynchronous send. The completion callback only records a status; the SENDING update
 * polls it, raises OnEmailSend or OnEmailError and returns to IDLE. A lock panel is shown during
 * sending, and disabling the component mid-send cancels the request.
 */
using System.Text;
using System.ComponentModel;
using System;
using System.Net;
using System.Net.Mail;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BhvMailSend : BhvFSM
{
    /// <summary>
    /// Serialized SMTP settings, copied into the client in Awake; later edits do not reach the
    /// client already built.
    /// </summary>
    [System.Serializable]
    public class SMTPInfos
    {
        public string adress = "auth.smtp.1and1.fr";
        public int port = 587;
        public string password = "YOUR_SMTP_PASSWORD";
        public bool ssl = true;
    }

    private enum E_STATES
    {
        IDLE,
        SENDING,
        ERROR
    };

    private enum E_STAUS_RECEPT
    {
        NOT_SET,
        SUCCEED,
        ERROR
    }

    /// <summary>
    /// Used as sender, recipient and credential user name; the address the user types appears only
    /// in the body.
    /// </summary>
    public string adressReceiver = "contact@studio.example";
    public InputField adressSender;

    public InputField message;

    public bool deviceInfos = true;
    public bool applicationInfos = true;

    public string subject;

    public SMTPInfos smtpInfos;

    public Image lockPanel;

    public Button buttonSend;

    public UnityEvent OnEmailSend;

    public UnityEvent OnEmailError;
    
    SmtpClient _smtpServer;

    /// <summary>
    /// Written by SendCompletedCallback and read by StateSending. It is reset to NOT_SET on
    /// entering IDLE, so a previous result is not reused.
    /// </summary>
    E_STAUS_RECEPT emailStatus;

    private BhvMailSend()
    {
        DeclareState((int)E_STATES.IDLE, StateIdle);
        DeclareState((int)E_STATES.SENDING, StateSending);

        beginState = (int)E_STATES.IDLE;
    }

    protected override void Awake()
    {
        base.Awake();

        if (adressSender)
        {
            adressSender.text = string.Empty;
        }

        if (message)
        {
            message.text = string.Empty;
        }

        _smtpServer = new SmtpClient(smtpInfos.adress);
        _smtpServer.Port = smtpInfos.port;
        _smtpServer.Credentials = new NetworkCredential(adressReceiver, smtpInfos.password);
        _smtpServer.EnableSsl = smtpInfos.ssl;
        _smtpServer.UseDefaultCredentials = false;
        // This callback is static and process-wide, so it governs certificate checks for every
        // connection going through ServicePointManager, not only this client. It accepts a
        // certificate only when no SSL policy errors are reported.
        ServicePointManager.ServerCertificateValidationCallback =
            delegate (
                object s,
                System.Security.Cryptography.X509Certificates.X509Certificate certificate,
                System.Security.Cryptography.X509Certificates.X509Chain chain,
                System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
        // Subscribed once here, and the same client is reused for every send.
        _smtpServer.SendCompleted += SendCompletedCallback;
    }

    protected override void OnEnable()
    {
        if ( message )
        {
            message.text = string.Empty;
        }

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // A pending send is cancelled only while no result has arrived yet.
        if(GetState()==(int)E_STATES.SENDING && emailStatus==E_STAUS_RECEPT.NOT_SET)
        {
            if(_smtpServer!=null)
                _smtpServer.SendAsyncCancel();
        }

        base.OnDisable();
    }

    public void SendCompletedCallback(object sender, AsyncCompletedEventArgs e)
    {
        // A cancelled send counts as an error even though e.Error may be null.
        if(e.Error == null && !e.Cancelled)
        {
            Debug.Log("Email send with sucess");

            emailStatus = E_STAUS_RECEPT.SUCCEED;
        }else
        {
            Debug.LogError("Email not send Error : " + e.Error);

            emailStatus = E_STAUS_RECEPT.ERROR;
        }
    }

    private string _ContructMailBody()
    {
        // Example layout: a "Message send by:" line, a blank line, "Message:" followed by the
        // text, then an "Informations" block with the product name, optional app and engine
        // versions, the installer name, and optionally the device name, model, platform, OS and
        // device unique identifier.
        string body = string.Empty;
        body += "Message send by: ";

        if (adressSender)
        {
            body += adressSender.text;
        }

        body += System.Environment.NewLine;
        body += System.Environment.NewLine;

        body += "Message: ";
        body += System.Environment.NewLine;

        if (message)
        {
            body += message.text;
        }

        body += System.Environment.NewLine;
        body += System.Environment.NewLine;

        body += "Informations";
        body += System.Environment.NewLine;
        body += System.Environment.NewLine;
        body += "Application name: ";
        body += Application.productName;
        if (applicationInfos)
        {
            body += ",  v ";
            body += Application.version;
            body += ",  U ";
            body += Application.unityVersion;
            body += ".";
        }

        body += System.Environment.NewLine;

        body += "Store : ";
        body += Application.installerName;
        body += ".";

        body += System.Environment.NewLine;

        if (deviceInfos)
        {
            body += "Device : ";
            body += SystemInfo.deviceName;
            body += ", ";
            body += SystemInfo.deviceModel;
            body += ", ";
            body += Application.platform.ToString();
            body += ", ";
            body += SystemInfo.operatingSystem;
            body += ".";

            body += System.Environment.NewLine;

            body += "Id : ";
            body += SystemInfo.deviceUniqueIdentifier;
            body += " ";
        }

        return body;
    }

    private void _UpdateSendButton()
    {
        // Runs on every IDLE update, so the button follows the fields as the user types;
        // buttonSend must be assigned.
        if(_CheckValidMailAndMessage())
        {
            buttonSend.interactable = true;
        }else
        {
            buttonSend.interactable = false;
        }
    }

    private bool _CheckValidMailAndMessage()
    {
        // A field that is not assigned is not checked. The address test only needs an '@' and a
        // '.' anywhere, so "a@b" fails and "a.b@c" passes. An empty message fails.
        if (adressSender)
        {
            if(!adressSender.text.Contains("@"))
            {
                return false;
            }

            if (!adressSender.text.Contains("."))
            {
                return false;
            }
        }

        if(message)
        {
            if(string.IsNullOrEmpty(message.text))
            {
                return false; 
            }
        }

        return true;
    }

    public void Send()
    {
        // Calls outside IDLE are ignored, so a second click while sending does not start another
        // send.
        if (GetState() == (int)E_STATES.IDLE)
        {
            // Define MailMessage object
            MailMessage mail = new MailMessage();

            // Set the "from" address
            mail.From = new MailAddress(adressReceiver);

            // Add a recipient
            mail.To.Add(adressReceiver);

            // Set the subject
            mail.Subject = subject;

            // Set the body
            mail.Body = _ContructMailBody();

            mail.BodyEncoding = System.Text.Encoding.UTF8;

            if (_smtpServer!=null)
            {
                // SendAsync returns at once, and the result arrives later through
                // SendCompletedCallback.
                _smtpServer.SendAsync(mail, null);

                SetState((int)E_STATES.SENDING);
            }
            else
            {
                Debug.LogError("No SMTP server");
                SetState((int)E_STATES.ERROR);
            }
        }
    }

    private void StateIdle(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    emailStatus = E_STAUS_RECEPT.NOT_SET;
                    if(lockPanel)
                        lockPanel.gameObject.SetActive(false);
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                    _UpdateSendButton();
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                }
                break;
        }
    }

    private void StateSending(E_FSM_EVENT stateEvent)
    {
        switch (stateEvent)
        {
            case E_FSM_EVENT.FSM_ENTER:
                {
                    if (lockPanel)
                    {
                        lockPanel.gameObject.SetActive(true);
                        // SendMessage with DontRequireReceiver lets the panel lack a GoingIn
                        // handler without raising an error.
                        lockPanel.SendMessage("GoingIn", SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_UPDATE:
                {
                    // Polls every update until the callback sets a status; once it is set, a
                    // single event fires and the state returns to IDLE.
                    if(emailStatus!=E_STAUS_RECEPT.NOT_SET)
                    {
                        if(emailStatus==E_STAUS_RECEPT.SUCCEED)
                        {
                            OnEmailSend.Invoke();
                        }else if(emailStatus==E_STAUS_RECEPT.ERROR)
                        {
                            OnEmailError.Invoke();
                        }

                        SetState((int)E_STATES.IDLE);
                    }
                }
                break;
            case E_FSM_EVENT.FSM_EXIT:
                {
                    if (lockPanel)
                    {
                        lockPanel.SendMessage("GoingOut", SendMessageOptions.DontRequireReceiver);
                    }
                }
                break;
        }
    }
}
