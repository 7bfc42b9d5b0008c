// One row of SkillList: the id and the file holding that list's skills.
public struct NsSkillListInfo
{
    public int listID;
    public string fileName;
}
