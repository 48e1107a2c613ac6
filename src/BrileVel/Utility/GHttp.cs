using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace BrileVel.Utility{
	public class GHttp
	{
		public static string getStrByUrl(string url)
		{
			using (WebClient client = new WebClient()) {
				return client.DownloadString(url);
			}
		}
		public static string QuestServer(string _url)
		{
			byte[] respBytes = getBytesByUrl(_url);
			// The response is decoded as UTF-8 and trimmed of surrounding whitespace.
			string respStr = Encoding.UTF8.GetString(respBytes).Trim();

			return respStr;
		}
		
		public static string HttpPost(string url, string data)
		{
			using (WebClient client = new WebClient { Encoding = Encoding.UTF8 }) {
				// The data must already be form-urlencoded; it is sent as given.
				client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
				string respStr = client.UploadString(url, data);
				return respStr;
			}
		}

		public static byte[] getBytesByUrl(string url){
			using (WebClient client = new WebClient()) {
				return client.DownloadData(url);
			}
		}

		public static string GetMD5Hash(string input)
		{
			MD5 md5Hasher = new MD5CryptoServiceProvider();

			// Convert the input string to a byte array and compute the hash.
			byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));

			// A string to collect the bytes in.
			string hash = null;

			// Loop through each byte of the hashed data 
			// and format each one as a hexadecimal string.
			for (int i = 0; i < data.Length; i++)
			{
				// PadLeft keeps the leading zero, so 0x0a becomes "0a". The 16 hash bytes always
				// give 32 lowercase hex characters.
				hash += data[i].ToString("x").PadLeft(2, '0');
			}
			// Return the hexadecimal string.
			return hash;
		}

	}
}
