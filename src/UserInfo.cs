/// <summary>
/// The signed-in user, as the login reply sends it; also saved inside udata.md. avatar is the
/// avatar number as text ("1", "2", ...).
/// </summary>
public class UserInfo
{
    public int uid;
    public string nikename;
    public string avatar;
    public int glod;
    public string phoneip;
}
