/*
 * Pairs a success flag with a message, and the message defaults to an empty string when the caller
 * leaves it out.
 */
namespace FTPContentDistributor.Model
{
    public class CommonResult
    {
        public CommonResult(bool result, string message = "")
        {
            this.Result = result;
            this.Message = message;
        }

        /// <summary>
        ///  (OK:true /NG:false)
        /// </summary>
        public bool Result { get; set; }

        public string Message { get; set; }
    }
}
