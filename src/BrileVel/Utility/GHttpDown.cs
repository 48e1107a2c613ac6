/*
 * Downloads one URL to a file in the background, retries on failure, and exposes progress and
 * outcome through public fields. The constructor starts the download at once. initWebClient
 * creates and starts a fresh WebClient for each attempt. The progress handler records byte counts,
 * and the completion handler either marks success or starts another attempt. Failures when
 * starting and failures on completion share one errorCount, so ten of them in total set error.
 */
using UnityEngine;
using System;
using System.Net;
using System.ComponentModel;
using System.Threading;

namespace BrileVel.Utility
{
    public class GHttpDown
    {
        private WebClient webClient;
        public long down_size=0, max_size=0;
        public bool finishDown = false;
		public bool error = false;

		public bool begin = false;
		
		private string url,savePath;

		public GHttpDown(string _url, string _savePath){
			this.url = _url;
			this.savePath = _savePath;

			this.initWebClient(this.url, this.savePath);
		}

		private int errorCount=0;
		private void initWebClient(string url, string savePath){
			try {
				if (webClient != null) webClient.Dispose();
				webClient = new WebClient();
				webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webClient_DownloadProgressChanged);
				webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(webClient_DownloadFileCompleted);
				webClient.DownloadFileAsync(new Uri(url), savePath);

				this.begin = true;
				
			}
			catch {
				Thread.Sleep(100);
				errorCount++;
				if(errorCount>=10){
					UnityEngine.Debug.Log("download error 1");
					error = true;
					webClient.Dispose();
				}
				else{
					initWebClient(url,savePath);
				}

			}
		}

		public void webClient_Cancel()
		{
			UnityEngine.Debug.Log ("Busy?:" + webClient.IsBusy);

			if (webClient.IsBusy) {
				webClient.CancelAsync();
				webClient.Dispose();
			}
		}
		
		private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// A cancelled download leaves finishDown and error both false.
			if (e.Cancelled) return;
			// Without a content length the total is -1, so only an error counts as a failure.
			if (e.Error != null || this.max_size == 0 || (this.max_size > 0 && this.down_size != this.max_size)) {
				// A zero total, or a known total that differs from the bytes received, also counts
				// as an incomplete download and uses up one retry.
				errorCount++;
				if(errorCount>=10){
					UnityEngine.Debug.Log("download error 2");
					error = true;
					webClient.Dispose();
				}
				else{
					initWebClient(url,savePath);
				}
			}
			else {
				finishDown = true;
				webClient.Dispose();
			}
		}
        
		private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			down_size = e.BytesReceived;
			max_size = e.TotalBytesToReceive;
		}
    }
}
