/*
 * Wraps a single UnityWebRequest as an awaitable ETTask. DownloadAsync or DownloadPosAsync creates
 * a fresh completion source, starts the request and returns its task. Update, called each frame,
 * polls the request and completes that task. A set isCancel flag or a finished request that did
 * not succeed fails the task with a BootRequestException, and Classify chooses its kind. Starting
 * another download replaces both Request and tcs.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace ETModel
{
    public class UnityWebRequestAsync : Component, IUpdate
    {
        public UnityWebRequest Request;

        public bool isCancel;

        public ETTaskCompletionSource tcs;

        public override void Dispose()
        {
            if (this.IsDisposed)
            {
                return;
            }

            base.Dispose();
            this.Request?.Dispose();
            this.Request = null;
            this.isCancel = false;
        }

        public float Progress
        {
            // Reports 0 before a request starts and after Dispose clears Request.
            get
            {
                if (this.Request == null)
                {
                    return 0;
                }

                return this.Request.downloadProgress;
            }
        }

        public ulong ByteDownloaded
        {
            get
            {
                if (this.Request == null)
                {
                    return 0ul;
                }

                return this.Request.downloadedBytes;
            }
        }

        /// <summary>
        /// Cancellation is checked before isDone, so a set isCancel fails the task even when the
        /// request has already finished. Once the task has completed, later frames do nothing.
        /// </summary>
        public void Update()
        {
            if (this.tcs == null || this.tcs.Task.IsCompleted)
            {
                return;
            }

            if (this.isCancel)
            {
                // cancelled -> TrySetException (fail-fast).
                this.TryFail(new BootRequestException(BootRequestFailureKind.Unknown, 0, "request cancelled"));
                return;
            }

            if (this.Request == null || !this.Request.isDone)
            {
                return;
            }

            if (this.Request.result == UnityWebRequest.Result.Success)
            {
                // success -> TrySetResult
                tcs.TrySetResult();
                return;
            }

            // request error -> TrySetException (fail-fast with structured classification).
            this.TryFail(Classify(this.Request));
        }

        public ETTask DownloadAsync(string url)
        {
            return this.DownloadAsync(url, 0);
        }

        /// <summary>
        /// A timeout of zero or less leaves the request's default timeout untouched.
        /// </summary>
        public ETTask DownloadAsync(string url, int timeoutSeconds)
        {
            this.tcs = new ETTaskCompletionSource();

            this.Request = UnityWebRequest.Get(url);
            if (timeoutSeconds > 0)
            {
                this.Request.timeout = timeoutSeconds;
            }
            this.Request.SendWebRequest();

            return this.tcs.Task;
        }


        /// <summary>
        /// Form fields are posted with an explicit url-encoded Content-Type header. No timeout is
        /// set on this path.
        /// </summary>
        public ETTask DownloadPosAsync(string url, WWWForm form)
        {
            this.tcs = new ETTaskCompletionSource();

            this.Request = UnityWebRequest.Post(url, form);
            this.Request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");

            this.Request.SendWebRequest();

            return this.tcs.Task;
        }

        // Fails the pending task; TrySetException makes repeated calls harmless.
        private void TryFail(Exception e)
        {
            if (this.tcs == null)
            {
                return;
            }
            this.tcs.TrySetException(e);
        }

        // Maps UnityWebRequest result/responseCode + error text into explicit boot failure kinds
        // so callers don't have to grep error strings.
        public static BootRequestException Classify(UnityWebRequest request)
        {
            int responseCode = request != null ? (int)request.responseCode : 0;
            string error = request != null ? request.error ?? "" : "null request";
            if (IsTimeout(request, error))
            {
                return new BootRequestException(BootRequestFailureKind.Timeout, responseCode, error);
            }

            if (request != null && request.result == UnityWebRequest.Result.ProtocolError)
            {
                return new BootRequestException(BootRequestFailureKind.Http, responseCode, error);
            }

            if (request != null && request.result == UnityWebRequest.Result.ConnectionError)
            {
                return new BootRequestException(BootRequestFailureKind.Network, responseCode, error);
            }

            if (responseCode >= 400)
            {
                return new BootRequestException(BootRequestFailureKind.Http, responseCode, error);
            }

            return new BootRequestException(BootRequestFailureKind.Network, responseCode, error);
        }

        private static bool IsTimeout(UnityWebRequest request, string error)
        {
            // Matches the error text case-insensitively, so "Request Timeout" and "timed out" both
            // count as a timeout.
            string lower = error.ToLowerInvariant();
            if (lower.Contains("timeout") || lower.Contains("timed out") || lower.Contains("time out"))
            {
                return true;
            }

            // Unity sometimes raises request timeout as request error with result ConnectionError.
            if (request != null && request.error != null && request.result == UnityWebRequest.Result.ConnectionError
                && request.responseCode == 0 && lower.Contains("request timeout"))
            {
                return true;
            }

            return false;
        }
    }
}
