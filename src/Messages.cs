/*
 * Replies built on the client in the server's format, so local errors reach the screens through
 * the same queue as server replies.
 */
public class Messages
{
    /// <summary>
    /// A whole {"res":[{"mid":mid,"code":0,"msg":msg}]} envelope.
    /// </summary>
    public static JSONObject BuildErrorMessage(int mid, string msg)
    {
        JSONObject error = new JSONObject(JSONObject.Type.OBJECT);
        error.AddField("mid", mid);
        error.AddField("code", 0);
        error.AddField("msg", msg);
        error.AddField("error_msg", msg);
        JSONObject res = new JSONObject(JSONObject.Type.ARRAY);
        res.Add(error);
        JSONObject envelope = new JSONObject(JSONObject.Type.OBJECT);
        envelope.AddField("res", res);
        return envelope;
    }
}
