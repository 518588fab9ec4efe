namespace RendaRa.Model
{
    /// <summary>
    /// 绑定账号的变化
    /// </summary>
    public enum ChangeEnum
    {
        Add,
        Remove
    }
}
