namespace HttpMethod
{
    /// <summary>
    /// How HttpApiClient sends a request.
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post
    }
}
