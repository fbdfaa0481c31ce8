using System.Collections.Generic;

/// <summary>
/// The platform's Facebook bridge: session, permissions, dialogs and graph requests.
/// </summary>
public interface FacebookDriver
{
	void Initialize();
	void RequestNewReadPermissions(string[] permissions, int id);
	void RequestNewPublishPermissions(string[] permissions, int id);
	bool IsSessionValid();
	string GetAccessToken();
	long GetExpirationDate();
	void Login();
	void Logout();
	void ShowDialog(string dialogType, Dictionary<string, object> parameters);
	void GraphRequest(string graphPath, string httpMethod, Dictionary<string, object> parameters, int id);
	string GetRequestResult(int id);
}
