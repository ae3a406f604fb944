namespace 꽫
{
    /// <summary>
    /// A column wrapper the record builders reach without knowing its value type: the format its
    /// select expression uses, and the value a row puts into it.
    /// </summary>
    public interface IDbField
    {
        string 꽀();

        void 꽀(object value);
    }
}
