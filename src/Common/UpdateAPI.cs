/*
 * Client for the update server. Each request posts a form-encoded SubmitType value to
 * UIConfig.SYS_ServerApiUrl and reads the response as UTF-8 text. Network or server failures never
 * escape: they are logged and turned into an empty string, which GetUpdateList in turn turns into
 * null.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Net;
using System.Text;

namespace ObbeRio.Common
{
    public class UpdateAPI
    {
        /// <summary>
        /// 获取更新列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetUpdateList()
        {
            string strPostData = "SubmitType=GetUpdateListJson";
            string strJson = GetPostResponse(strPostData);
            if (!string.IsNullOrEmpty(strJson))
            {
                // The response should be a JSON array of objects, which Json.NET maps to DataTable
                // columns and rows. Malformed JSON throws here, outside the try block in
                // GetPostResponse.
                return JsonConvert.DeserializeObject<DataTable>(strJson);
            }
            return null;
        }

        public string GetUpdateLastVer()
        {
            string strPostData = "SubmitType=GetUpdateLastVer";
            return GetPostResponse(strPostData);
        }

        /// <summary>
        /// 通过API接口，远程提交信息，获取提交结果(仅支持Post方式)
        /// </summary>
        /// <param name="strPostData">提交参数,如:p1=v1&amp;p2=v2</param>
        /// <returns></returns>
        public string GetPostResponse(string strPostData)
        {
            try
            {
                //PostData字符编码
                byte[] postBytes = Encoding.UTF8.GetBytes(strPostData);

                using (WebClient wClient = new WebClient())
                {
                    //采取POST方式必须加的Header 
                    wClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    //POST请求页面
                    byte[] responseData = wClient.UploadData(UIConfig.SYS_ServerApiUrl, "POST", postBytes);
                    //返回响应字符编码
                    return Encoding.UTF8.GetString(responseData);
                }
            }
            catch (Exception ex)
            {
                ErroOper.InsertErro("获取最新版本：Url=" + UIConfig.SYS_ServerApiUrl, ex.Message);
                return string.Empty;
            }
        }
    }
}
