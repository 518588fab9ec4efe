namespace HttpMethod
{
    /// <summary>
    /// How HttpApiClient sends a request. Post is the name the service calls use for POST.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        Post = POST
    }
}
