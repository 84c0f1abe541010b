/// <summary>
/// 게임 데이터베이스에서 관리하는 객체 클래스의 베이스 클래스.
/// </summary>
public abstract class DatabaseObject {

    /// <summary>
    /// This is the dictionary key in GameDatabase. It must be unique per table, and later
    /// duplicates are dropped.
    /// </summary>
    public string DataID;

}
