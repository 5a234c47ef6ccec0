namespace MELSALIO.FXM.Interop.Configuration
{
    public enum UserRole
    {
        /// <summary>May look, not change</summary>
        Observer,
        Regular,
        Experienced,
        Service,
    }
}
