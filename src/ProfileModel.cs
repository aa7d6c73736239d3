/*
 * A player's profile (mid 1210): account data, contact details and match counts; Friend is 1 when
 * the player is the logged-in player's friend.
 */
using System;
using System.Collections;

public class ProfileModel
{
    public int Uid;
    public string UserName = string.Empty;
    public string Avatar = string.Empty;
    public int Level;
    public int Experience;
    public long Money;
    public int Sex;
    public string PhoneNumber = string.Empty;
    public string EmailAdress = string.Empty;
    public string Birthday = string.Empty;
    public int WinMatches;
    public int LoseMatches;
    public int Friend;

    /// <summary>
    /// Overwrites every field from one 1210 reply. The keys are lower case and some differ from the
    /// field names, such as exp, mobile, win and lose. A null value gives 0 or an empty string,
    /// since Convert maps null that way.
    /// </summary>
    public void PasterDataInGame(IDictionary response)
    {
        Uid = Convert.ToInt32(response["uid"]);
        UserName = Convert.ToString(response["username"]);
        Avatar = Convert.ToString(response["avatar"]);
        Level = Convert.ToInt32(response["level"]);
        Experience = Convert.ToInt32(response["exp"]);
        // Only Money is read as a 64-bit value. The level, experience and match counts go through
        // Convert.ToInt32, which throws OverflowException for a value outside int range.
        Money = Convert.ToInt64(response["money"]);
        Sex = Convert.ToInt32(response["sex"]);
        PhoneNumber = Convert.ToString(response["mobile"]);
        EmailAdress = Convert.ToString(response["email"]);
        Birthday = Convert.ToString(response["birthday"]);
        WinMatches = Convert.ToInt32(response["win"]);
        LoseMatches = Convert.ToInt32(response["lose"]);
        Friend = Convert.ToInt32(response["friend"]);
    }
}
