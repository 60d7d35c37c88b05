/*
 * Replacement for the maker's native HTTP SDK (welderex_http_client_sdk), which can't be had here.
 * It holds only the four entry points that SDKHttpHelper calls, and really posts over libcurl.
 * Built by welderex_http_client_sdk.targets into the output folder of the projects that import it.
 */
#include <curl/curl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    CURL *curl;
    int long_link;
} sdk_handle;

typedef struct {
    char *data;
    size_t len;
} buffer;

static size_t append(char *ptr, size_t size, size_t nmemb, void *userdata)
{
    buffer *b = userdata;
    size_t n = size * nmemb;
    char *grown = realloc(b->data, b->len + n + 1);
    if (!grown)
        return 0;
    memcpy(grown + b->len, ptr, n);
    b->len += n;
    grown[b->len] = '\0';
    b->data = grown;
    return n;
}

void WELDEREX_HTTP_CLIENT_SDK_Init(int type)
{
    (void)type;
    curl_global_init(CURL_GLOBAL_DEFAULT);
}

void *WELDEREX_HTTP_CLIENT_SDK_CreateHandle(int is_long_link)
{
    sdk_handle *h = calloc(1, sizeof *h);
    if (!h)
        return NULL;
    h->curl = curl_easy_init();
    h->long_link = is_long_link;
    return h;
}

void WELDEREX_HTTP_CLIENT_SDK_DeleteHandle(void *handle)
{
    sdk_handle *h = handle;
    if (!h)
        return;
    curl_easy_cleanup(h->curl);
    free(h);
}

/*
 * Posts request_len bytes of request to url with a traceId header. The response is malloc'd
 * (the caller frees it) and NUL-terminated; an empty body hands back no buffer (NULL, length 0).
 * Returns 0 with the body; curl's error code with its text, or an HTTP status of 400 and up with
 * the body, on failure.
 */
int WELDEREX_HTTP_CLIENT_SDK_PostExt2(void *handle, const char *trace_id, const char *url,
                                      const char *request, int request_len, char **response,
                                      int *response_len, unsigned int timeout)
{
    sdk_handle *h = handle;
    buffer body = { NULL, 0 };
    size_t header_len = strlen(trace_id) + sizeof "traceId: ";
    char *trace_header = malloc(header_len);
    snprintf(trace_header, header_len, "traceId: %s", trace_id);
    struct curl_slist *headers = curl_slist_append(NULL, "Content-Type: application/json");
    headers = curl_slist_append(headers, trace_header);

    curl_easy_reset(h->curl);
    curl_easy_setopt(h->curl, CURLOPT_URL, url);
    curl_easy_setopt(h->curl, CURLOPT_POST, 1L);
    curl_easy_setopt(h->curl, CURLOPT_POSTFIELDS, request);
    curl_easy_setopt(h->curl, CURLOPT_POSTFIELDSIZE, (long)request_len);
    curl_easy_setopt(h->curl, CURLOPT_HTTPHEADER, headers);
    curl_easy_setopt(h->curl, CURLOPT_TIMEOUT, (long)timeout);
    curl_easy_setopt(h->curl, CURLOPT_NOSIGNAL, 1L);
    curl_easy_setopt(h->curl, CURLOPT_FORBID_REUSE, h->long_link ? 0L : 1L);
    curl_easy_setopt(h->curl, CURLOPT_WRITEFUNCTION, append);
    curl_easy_setopt(h->curl, CURLOPT_WRITEDATA, &body);

    CURLcode rc = curl_easy_perform(h->curl);
    long status = 0;
    curl_easy_getinfo(h->curl, CURLINFO_RESPONSE_CODE, &status);
    curl_slist_free_all(headers);
    free(trace_header);

    if (rc != CURLE_OK) {
        free(body.data);
        body.data = strdup(curl_easy_strerror(rc));
        body.len = strlen(body.data);
    }
    *response = body.data;
    *response_len = (int)body.len;
    return rc != CURLE_OK ? (int)rc : status >= 400 ? (int)status : 0;
}
