// Stand-in for WWW and WWWForm (real HTTP, done when made), Texture2D and Sprite.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine {
	public class WWW {
		Texture2D tex;

		public string text { get; private set; } = "";
		byte[] bytes = new byte[0];
		public string error { get; private set; }

		public WWW(string url) : this(url, null) { }

		// With postData the request is a form POST.
		public WWW(string url, byte[] postData) {
			try {
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.Proxy = null;
				if (postData != null) {
					req.Method = "POST";
					req.ContentType = "application/x-www-form-urlencoded";
					req.ContentLength = postData.Length;
					req.ServicePoint.Expect100Continue = false;
					using (Stream s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (HttpWebResponse res = (HttpWebResponse)req.GetResponse()) Read(res);
			} catch (WebException e) {
				HttpWebResponse res = e.Response as HttpWebResponse;
				if (res == null) {
					error = e.Message;
					return;
				}
				error = (int)res.StatusCode + " " + res.StatusDescription;
				using (res) Read(res);
			} catch (Exception e) {
				error = e.Message;
			}
		}

		void Read(HttpWebResponse res) {
			MemoryStream m = new MemoryStream();
			using (Stream s = res.GetResponseStream()) s.CopyTo(m);
			bytes = m.ToArray();
			text = Encoding.UTF8.GetString(bytes);
		}

		// A PNG body gives a texture of its size; anything else a blank 8x8 one.
		public Texture2D texture {
			// Only the size is read from the PNG header in this stub and no pixels are decoded,
			// while Unity decodes PNG and JPEG data; here a JPEG gets the 8x8 texture.
			get {
				if (tex != null) return tex;
				bool png = error == null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				tex = png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
				return tex;
			}
		}

		int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
	}

	public class WWWForm {
		StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value) {
			if (fields.Length > 0) fields.Append('&');
			fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		internal Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object {
		// null (with an error) when the rectangle is not inside the texture
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			if (texture == null || rect.x < 0 || rect.y < 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height) {
				Debug.LogError("Could not create sprite: the rectangle is outside the texture.");
				return null;
			}
			return new Sprite();
		}
	}
}
