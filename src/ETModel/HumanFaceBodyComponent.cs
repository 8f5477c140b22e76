/*
 * Receives a face-verification result as a string, logs it at error level and forwards it to
 * aliPayCallBack.
 */
using System;
using UnityEngine;

namespace ETModel
{
    public class HumanFaceBodyComponent: MonoBehaviour
    {
        private string aliSDKCallObjName = "AliComponent";

        private string CloudFaceobjFuncName = "CloudFaceobjCallback";

        public Action<string> aliPayCallBack;

        public void SetNamrAndNo(string _faceId, string _orderNo, string _nonce, string _userId, string sign,
        string appId, string licence)
        {

        }

        /// <summary>
        /// 阿里云人脸认证回调
        /// </summary>
        /// <param name="result"></param>
        public void CloudFaceobjCallback(string result)
        {
            Debug.LogError("CloudFaceobjCallbackresult=" + result);
            // aliPayCallBack must be assigned before this callback arrives, because Invoke on a
            // null delegate throws.
            this.aliPayCallBack.Invoke(result);
        }
    }
}
