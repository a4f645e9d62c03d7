/*
 * Logging of plain text and of the start, success or failure of URL requests.
 */
using UnityEngine;

interface IGALogger
{
    void log(string data);
    void logStartRequest(string url);
    void logSuccessfulRequest(string url);
    void logFailedRequest(string url, string error);
}
