namespace BaseSystem.Core
{
    /// <summary>
    /// The reply of every API call: whether it succeeded and a message for the user.
    /// </summary>
    public class Response
    {
        private string _message = string.Empty;

        public bool Success { get; set; }

        /// <summary>
        /// Never null, so callers can compare it without a null check.
        /// </summary>
        public string Message
        {
            get => _message;
            set => _message = value ?? string.Empty;
        }
    }

    /// <summary>
    /// A reply that carries data besides the outcome.
    /// </summary>
    public class Response<T> : Response
    {
        public T? Data { get; set; }
    }
}
