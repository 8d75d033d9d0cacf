// Stand-in for the phone's share sheet (a device): records the last request for the host to show.
public static class NativeShare {
	public static string lastBody;
	public static string[] lastFiles;

	public static void ShareAndroid(string body, string subject, string url, string[] filePaths, string mime, bool chooser, string chooserText) {
		lastBody = body;
		lastFiles = filePaths;
	}
}
