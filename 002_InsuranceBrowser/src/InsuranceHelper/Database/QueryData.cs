namespace InsuranceHelper.Database
{
    /// <summary>
    /// 保单查询条件; the catchers read their filters from the form, so it carries nothing yet.
    /// </summary>
    public class QueryData
    {
    }
}
