/*
 * Sends HTTP requests and returns the whole response body as a string. Callers pass the Cookie
 * header value, which is set even when it is empty. MakeGetRequest serves the GET-based service
 * calls, while MakePostRequest writes a request body first.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace CaldaLix.LPGStationWebServiceAPI
{
  public static class WebHelper
  {
    public static async Task<string> MakeGetRequest(string url, string cookie)
    {
      var request = (HttpWebRequest)WebRequest.Create(url);
      request.ContentType = "text/html";
      request.Method = "GET";
      request.Headers["Cookie"] = cookie;

      var response = await request.GetResponseAsync();
      var respStream = response.GetResponseStream();
      respStream.Flush();
      using (var sr = new StreamReader(respStream))
      {
        return sr.ReadToEnd();
      }
    }

    public static async Task<string> MakePostRequest(string url, string data, string cookie, bool isJson = true)
    {
      var request = (HttpWebRequest) WebRequest.Create(url);
      // isJson picks between the application/json and form-encoded content types, with JSON as the
      // default.
      if(isJson)
        request.ContentType = "application/json";
      else
        request.ContentType = "application/x-www-form-urlencoded";

      request.Method = "POST";
      request.Headers["Cookie"] = cookie;

      // The body must be written and the writer closed before the response is requested.
      var stream = await request.GetRequestStreamAsync();
      using (var writer = new StreamWriter(stream))
      {
        writer.Write(data);
        writer.Flush();
        writer.Dispose();
      }

      // get response
      var response = await request.GetResponseAsync();

      var respStream = response.GetResponseStream();
      using (var sr = new StreamReader(respStream))
      {
        return sr.ReadToEnd();
      }
    }
  }
}
