/*
 * Defines small payload classes that Unity's JsonUtility turns into JSON through the shared toJson
 * method, so each public field name becomes a JSON key. LogObject is the outer message. InitObject
 * and OfferwallObject are turned into JSON first, and that JSON text is carried as the LogObject's
 * value string.
 */
using UnityEngine;

namespace MelveLia.UnityLogClient
{
    public class JsonObject
    {
        public string toJson()
        {
            return JsonUtility.ToJson(this);
        }
    }

    public class LogObject : JsonObject
    {
        /// <summary>
        /// The keys are short letters, so renaming any field changes the JSON key the receiving
        /// side sees.
        /// </summary>
        public string pid;
        public string uid;
        public string sid;
        public string ti;
        public string tp;
        public string c;
        public string v = string.Empty;


        public LogObject(string projectID, string userID, string sessionID, string clTime, string Type, string cmd,
            string value)
        {
            pid = projectID;
            uid = userID;
            sid = sessionID;
            ti = clTime;
            tp = Type;
            c = cmd;
            v = value;
        }
    }

    public class InitObject : JsonObject
    {
        public string pl;
        public string os;
        public string dm;
        public string gd;
        public string c = string.Empty;

        /// <summary>
        /// CustomInfo defaults to empty. LogManager passes OtherParam here from Init and an empty
        /// string from SetUserID.
        /// </summary>
        public InitObject(string Platform, string Operationsystem, string DeviceModel, string GraphicsDevice,
            string CustomInfo = "")
        {
            pl = Platform;
            os = Operationsystem;
            dm = DeviceModel;
            gd = GraphicsDevice;
            c = CustomInfo;
        }
    }

    public class OfferwallObject : JsonObject
    {
        public string pl;
        public string rv = string.Empty;

        public OfferwallObject(string PlatformOffer, string RewardValue)
        {
            pl = PlatformOffer;
            rv = RewardValue;
        }
    }
}
