namespace AlbeLix.Enums
{
    /// <summary>
    /// The licence a product runs under.
    /// </summary>
    public enum LicenseTypeEnum
    {
        Universal,
        Plus
    }
}
