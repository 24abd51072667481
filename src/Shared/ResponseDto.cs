namespace QuasaNex.Mobile.Shared
{
    /// <summary>
    /// The server's answer: Result on success, Error otherwise.
    /// </summary>
    public class ResponseDto<T>
    {
        public bool Success { get; set; }
        public T Result { get; set; }
        public ErrorInfo Error { get; set; }
    }

    public class ErrorInfo
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Details { get; set; }
    }
}
