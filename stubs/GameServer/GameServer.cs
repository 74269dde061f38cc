// Stand-in for the game's server: answers WWWManager's modes over HTTP on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

public class GameServer {
	const string initHeart = "5";	// Global.MAX_HEART: a new player starts with full hearts

	const string portrait = "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAAAAADH8yjkAAAAIElEQVR42u3BgQAAAADDoPlTX+AIVQEAAAAAAAAAAHwDJGAAAXzshsYAAAAASUVORK5CYII=";

	public string version = "1.0.0";
	public string iapKey = string.Empty;
	public bool serverDown = false;
	public string downDescription = string.Empty;

	private HttpListener listener = new HttpListener();
	private string usersPath;
	private Dictionary<string, Dictionary<string, string>> users = new Dictionary<string, Dictionary<string, string>>();

	public GameServer(int port, string usersPath) {
		this.usersPath = usersPath;
		if (File.Exists(usersPath))
			users = JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(usersPath));
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start() {
		listener.Start();
		Thread thread = new Thread(Run);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop() {
		listener.Close();
	}

	private void Run() {
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;	// stopped
			}
			if (context.Request.HttpMethod == "GET") {
				// Players' portraits: one blank 96x96 picture for all.
				byte[] png = Convert.FromBase64String(portrait);
				context.Response.ContentType = "image/png";
				context.Response.OutputStream.Write(png, 0, png.Length);
				context.Response.Close();
				continue;
			}
			int status = 200;
			string answer;
			try {
				answer = Answer(ReadFields(context.Request));
				if (answer == null) {
					status = 400;
					answer = "unknown mode";
				}
			} catch (Exception e) {
				status = 500;
				answer = e.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	// Form fields are Encryption.EncryptIt("M" + value); the cipher pads with zeros.
	private Dictionary<string, string> ReadFields(HttpListenerRequest request) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		foreach (string pair in body.Split('&')) {
			int i = pair.IndexOf('=');
			if (i < 0) continue;
			string value = Encryption.DecryptIt(WebUtility.UrlDecode(pair.Substring(i + 1))).TrimEnd('\0');
			fields[WebUtility.UrlDecode(pair.Substring(0, i))] = value.Substring(1);
		}
		return fields;
	}

	private string Answer(Dictionary<string, string> fields) {
		string mode;
		fields.TryGetValue("Mode", out mode);
		fields.Remove("Mode");
		switch (mode) {
		case "GetServerInfo":
			return Encrypted(new Dictionary<string, string> {
				{ "ServerInfo", serverDown ? "SERVERDOWN" : "OK" },
				{ "Description", serverDown ? downDescription : string.Empty } });
		case "GetVersion":
			return Encrypted(new Dictionary<string, string> { { "Version", version }, { "IAPKey", iapKey } });
		case "LoadData":
			if (!users.ContainsKey(fields["UserID"])) {
				string no = (users.Count + 1).ToString();
				users[fields["UserID"]] = new Dictionary<string, string> {
					{ "UserID", fields["UserID"] }, { "UserGID", fields["UserGID"] },
					{ "UserName", fields["UserName"] }, { "UserPortrait", fields["UserPortrait"] },
					{ "CurrentStage", "1" }, { "MaxClearStage", "1" },
					{ "Gold", fields["InitGold"] }, { "Heart", initHeart }, { "Jewel", fields["InitJewel"] },
					{ "HeartRegenDate", fields["LastLoginDate"] },
					{ "SlotDataNo", no }, { "SlotData", string.Empty },
					{ "CharDataNo", no }, { "CharData", string.Empty },
					{ "SkillLevelData", string.Empty }, { "StatLevelData", string.Empty },
					{ "PvPDataNo", no }, { "PvP3Data", string.Empty }, { "PvP5Data", string.Empty }, { "PvP8Data", string.Empty },
					{ "LastLoginDate", fields["LastLoginDate"] }, { "LastPvPDate", fields["LastPvPDate"] },
					{ "Reviewed", "0" } };
				Save();
			}
			return Rows(users[fields["UserID"]]);
		case "SaveData":
			Dictionary<string, string> user;
			if (!users.TryGetValue(fields["UserID"], out user))
				return "[]";
			foreach (KeyValuePair<string, string> field in fields)
				user[field.Key] = field.Value;
			Save();
			return "[]";
		case "FindOpponent":
			return Rows(FindOpponent(fields["UserID"], fields["PvPMode"].Replace("PVP", "PvP") + "Power", double.Parse(fields["BattlePower"])));
		}
		return null;
	}

	// The other user whose saved power for that PvP type is closest to the one sent; null when there is none.
	private Dictionary<string, string> FindOpponent(string userID, string powerKey, double power) {
		Dictionary<string, string> found = null;
		double best = double.MaxValue;
		foreach (Dictionary<string, string> user in users.Values) {
			string saved;
			if (user["UserID"] == userID || !user.TryGetValue(powerKey, out saved)) continue;
			double distance = Math.Abs(double.Parse(saved) - power);
			if (distance < best) {
				best = distance;
				found = user;
			}
		}
		return found;
	}

	private string Rows(Dictionary<string, string> user) {
		return (user == null) ? "[]" : "[" + Encrypted(user) + "]";
	}

	private string Encrypted(Dictionary<string, string> values) {
		Dictionary<string, string> encrypted = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> value in values)
			encrypted[value.Key] = Encryption.EncryptIt(value.Value);
		return JsonMapper.ToJson(encrypted);
	}

	private void Save() {
		File.WriteAllText(usersPath, JsonMapper.ToJson(users));
	}
}
