namespace XGXTCrocodile
{
    /// <summary>
    /// The result of an operation that gives back a value.
    /// </summary>
    public class XOutput
    {
        public bool IsException;
        public string Message;
        public string Value;

        public XOutput(string message, string value, bool isException)
        {
            Message = message;
            Value = value;
            IsException = isException;
        }
    }
}
