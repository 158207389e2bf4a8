/*
 * Static telemetry logger that tags each message with project, user and session identifiers and
 * sends it as JSON over UDP. Init must run first: it sets the project ID that SendCustomLogMessage
 * requires, makes a session ID, sends a device description and hooks Unity's log callback. Each
 * public Send helper maps to a fixed type and command pair, and their strings pass through
 * Util.XmlFormat before being wrapped in a LogObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelveLia.UnityLogClient
{
    public class LogManager
    {
        private static string sessionID = string.Empty;
        private static string projectID = string.Empty;
        private static string userID =string.Empty;

 

        public static string GetSessionID 
        {
            get { return sessionID; }
        }

        public static void SendCustomLogMessage(string Type, string cmd, string value)
        {
            // Messages sent before Init, or after Init with a null or empty ID, are dropped
            // without being queued.
            if (projectID != null && projectID != string.Empty)
            
                Udpclient.Send(
                    new LogObject(projectID, userID, sessionID, Util.ClientTime, Util.XmlFormat(Type),
                        Util.XmlFormat(cmd),
                        Util.XmlFormat(value)).toJson());
        }

        public static void Init(string ProjectId, string OtherParam = "")
        {
            // The session ID is 50 uppercase letters. projectID is set before the send below,
            // because otherwise the init message itself would be dropped.
            sessionID = Util.RandomString(50);
            projectID = ProjectId;
            SendCustomLogMessage("LogIn", "Init",
                new InitObject(Util.XmlFormat(Application.platform.ToString()),
                    Util.XmlFormat(SystemInfo.operatingSystem),
                    Util.XmlFormat(SystemInfo.deviceModel), Util.XmlFormat(SystemInfo.graphicsDeviceName),
                    Util.XmlFormat(OtherParam)).toJson());

            Application.logMessageReceived += ApplicationOnLogMessageReceived;
        }


        public static void SetUserID(string UserID)
        {
            userID = Util.XmlFormat(UserID);

            // Resends the LogIn/Init device message so the new uid is paired with the device info,
            // this time with empty custom info.
            SendCustomLogMessage("LogIn", "Init",
                new InitObject(Util.XmlFormat(Application.platform.ToString()),
                    Util.XmlFormat(SystemInfo.operatingSystem),
                    Util.XmlFormat(SystemInfo.deviceModel), Util.XmlFormat(SystemInfo.graphicsDeviceName),
                    string.Empty).toJson());
        }

        
       

   

        private static void SendCustomError(string ErrorText)
        {
            SendCustomLogMessage("Error", "Custom", Util.XmlFormat(ErrorText));
        }

        private static void SendError(string Condition, string StackTrace)
        {
            // The condition becomes the command field and the stack trace the value, and both are
            // formatted again in SendCustomLogMessage.
            SendCustomLogMessage("Error", Condition, StackTrace);
        }

        public static void SendPaymentInfo(string BundleItem)
        {
            SendCustomLogMessage("Payment", "Buy", Util.XmlFormat(BundleItem));
        }

        public static void SendAdsBanner(string AdsPlatform)
        {
            SendCustomLogMessage("Ads", "Banner", Util.XmlFormat(AdsPlatform));
        }

        public static void SendAdsOfferWall(string AdsPlatform, string RewardValue)
        {
            SendCustomLogMessage("Ads", "OfferWall",
                new OfferwallObject(Util.XmlFormat(AdsPlatform), Util.XmlFormat(RewardValue)).toJson());
        }

        public static void SendUserRequest(string problemType, string text)
        {
            SendCustomLogMessage("UserRequest", problemType, Util.XmlFormat(text));
        }

       
       
        /// <summary>
        /// Holds the hashes of errors already sent and is never cleared, so each distinct condition
        /// and stack pair is reported once per run.
        /// </summary>
        private static List<int> _hashErrorList = new List<int>();

        private static bool AddIfNewError(int hash)
        {
            if (_hashErrorList.Contains(hash))
                return false;
            
            _hashErrorList.Add(hash);
            return true;
        }
        
        private static void ApplicationOnLogMessageReceived(string condition, string stack_trace, LogType type)
        {
            // Warnings, asserts and plain log messages are ignored.
            if (type == LogType.Exception || type == LogType.Error)
            {
                stack_trace = Util.XmlFormat(stack_trace);
                condition = Util.XmlFormat(condition);
                
                // The hash is taken after formatting, so texts that differ only in stripped
                // characters count as the same error.
                if (AddIfNewError((stack_trace+condition).GetHashCode()))
                {
                    SendError(condition, stack_trace);
                }
               
            }
        }
    }
}
