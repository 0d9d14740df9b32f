// Stand-in for the SMSSDK plugin (cn.SMSSDK.Unity): getCode makes a random 6-digit code for that
// phone and prints it (the phone's inbox); commitCode answers onComplete when it matches, else
// onError. No SMS service is reached.
using System.Collections.Generic;
using UnityEngine;

namespace cn.SMSSDK.Unity
{
    public enum CodeType { CodeTypeMessage = 0, CodeTypeVoice = 1 }
    public enum ActionType { GetCode = 1, GetVoiceCode = 2, CommitVerificationCodeReturnCompleted = 3 }

    public interface SMSSDKHandler
    {
        void onComplete(int action, object resp);
        void onError(int action, object resp);
    }

    public class SMSSDK : MonoBehaviour
    {
        readonly Dictionary<string, string> sent = new Dictionary<string, string>();
        readonly System.Random random = new System.Random();
        SMSSDKHandler handler;

        public void init(string appKey, string appSecret, bool isWarn) { }
        public void setHandler(SMSSDKHandler handler) { this.handler = handler; }

        public void getCode(CodeType type, string phoneNumber, string zone, string tempCode)
        {
            string code = random.Next(0, 1000000).ToString("D6");
            sent[zone + phoneNumber] = code;
            Debug.Log("SMS to +" + zone + " " + phoneNumber + ": " + code);
            handler.onComplete((int)ActionType.GetCode, null);
        }

        public void commitCode(string phoneNumber, string zone, string code)
        {
            if (sent.TryGetValue(zone + phoneNumber, out string expected) && expected == code)
                handler.onComplete((int)ActionType.CommitVerificationCodeReturnCompleted, phoneNumber);
            else
                handler.onError((int)ActionType.CommitVerificationCodeReturnCompleted, "wrong code");
        }
    }
}
