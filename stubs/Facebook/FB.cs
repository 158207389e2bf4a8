// Stand-in for the Facebook sign-in service (Facebook SDK 6.x shape): FB, its delegates, FBResult
// and Facebook.HttpMethod. Nobody is signed in, so Login answers as cancelled, unless a test signs
// a user in.
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }
}

public static class FB
{
    static string testUserId, testProfileJson;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }

    // The SDK answers after its start-up: the callback comes on the next frame.
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse = null)
    {
        if (onInitComplete != null) UnityEngine.Host.OnNextFrame(() => onInitComplete());
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (testUserId != null)
        {
            IsLoggedIn = true;
            UserId = testUserId;
        }
        string text = IsLoggedIn
            ? "{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\"}"
            : "{\"is_logged_in\":false}";
        if (callback != null) callback(new FBResult(text));
    }

    // Answers "me..." queries with the signed-in user's profile; anything else is an error.
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        FBResult result;
        if (!IsLoggedIn)
            result = new FBResult(null, "An active access token must be used to query information about the current user.");
        else if (method == Facebook.HttpMethod.GET && query.TrimStart('/').StartsWith("me"))
            result = new FBResult(testProfileJson);
        else
            result = new FBResult(null, "Unsupported request: " + method + " " + query);
        if (callback != null) callback(result);
    }

    /// <summary>Tests only: the next Login signs this user in, and API("me...") answers profileJson.</summary>
    public static void SignInForTests(string userId, string profileJson)
    {
        testUserId = userId;
        testProfileJson = profileJson;
    }

    /// <summary>Tests only: signs out and forgets the test user.</summary>
    public static void ResetForTests()
    {
        testUserId = testProfileJson = null;
        IsLoggedIn = false;
        UserId = null;
    }
}

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}
