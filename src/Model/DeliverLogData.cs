/*
 * Maps one row of DELIVER_LOG_TABLE for LINQ to SQL; each row records a delivery attempt with its
 * time, outcome, reservation, contents list, delivered files and target panel. The reservation
 * column is an INT where 0 means no reservation. That column is exposed as the nullable ReserveId
 * through a mapped backing property. Two read-only properties turn the date and the success flag
 * into display strings for a log viewer.
 */
using System.Data.Linq.Mapping;

namespace FTPContentDistributor.Model
{
    [Table(Name = "DELIVER_LOG_TABLE")]
    public class DeliverLogData
    {
        /// <summary>
        /// Nullable so that a new entry can carry no key.
        /// </summary>
        [Column(Name = "ID", IsPrimaryKey = true, DbType = "INT")]
        public int? Id { get; set; }

        [Column(Name = "DATE", DbType = "DATETIME")]
        public System.DateTime Date { get; set; }

        /// <summary>
        /// A bool member is stored in an INT column.
        /// </summary>
        [Column(Name = "SUCCESS", DbType = "INT")]
        public bool Success { get; set; }

        [Column(Name = "RESULT", DbType = "NVARCHAR")]
        public string Result { get; set; }
        [Column(Name = "RESULT_DETAIL", DbType = "NVARCHAR")]
        public string ResultDetail { get; set; }

        /// <summary>
        /// The mapped column; 0 stands for "no reservation", so code should use ReserveId.
        /// </summary>
        [Column(Name = "RESERVE_ID", DbType = "INT")]
        public int ReserveIdValue { get; set; }
        /// <summary>
        /// Example: setting null stores 0 and reading gives null; setting 5 stores and returns 5;
        /// setting 0 also reads back as null, so a real reservation id of 0 cannot round-trip.
        /// </summary>
        public int? ReserveId
        {
            get
            {
                if (this.ReserveIdValue == 0) return null;
                return ReserveIdValue;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.ReserveIdValue = 0;
                    return;
                }
                this.ReserveIdValue = value.Value;
            }
        }

        [Column(Name = "RESERVE_NAME", DbType = "NVARCHAR")]
        public string ReserveName { get; set; }
        [Column(Name = "CONTENTS_LIST_NAME", DbType = "NVARCHAR")]
        public string ContentsListName { get; set; }

        [Column(Name = "DELIVER_FILES", DbType = "NVARCHAR")]
        public string DeliverFiles { get; set; }

        [Column(Name = "DELIVER_PANEL_ID", DbType = "INT")]
        public int DeliverPanelId { get; set; }
        [Column(Name = "DELIVER_PANEL_NAME", DbType = "NVARCHAR")]
        public string DeliverPanelName { get; set; }
        [Column(Name = "DELIVER_IP_ADDRESS", DbType = "NVARCHAR")]
        public string DeliverIpAddress { get; set; }
        [Column(Name = "DELIVER_PLACE", DbType = "NVARCHAR")]
        public string DeliverPlace { get; set; }

        


        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        public DeliverLogData()
        {
        }


        /// <summary>
        /// 日時文字列
        /// </summary>
        public string DateStr {
            get
            {
                // In .NET custom formats, '/' is replaced by the current culture's date separator,
                // so the output can differ between machines; hours are 24-hour.
                return Date.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }
        /// <summary>
        /// 成功/失敗表示文字列
        /// </summary>
        public string SuucessStr
        {
            get
            {
                // false selects the LOG_VIEWER_NG resource and true selects LOG_VIEWER_OK.
                return (!Success) ? Properties.Resources.LOG_VIEWER_NG : Properties.Resources.LOG_VIEWER_OK;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="date"></param>
        /// <param name="result"></param>
        /// <param name="resultDetail"></param>
        /// <param name="reserveId"></param>
        /// <param name="reserveName"></param>
        /// <param name="contentsListName"></param>
        /// <param name="deliverFiles"></param>
        /// <param name="deliverPanelId"></param>
        /// <param name="deliverPanelName"></param>
        /// <param name="deliverIpAddress"></param>
        /// <param name="deliverPlace"></param>
        public DeliverLogData(System.DateTime date,  string result, string resultDetail, int? reserveId, string reserveName, string contentsListName, string deliverFiles, int deliverPanelId, string deliverPanelName, string deliverIpAddress,string deliverPlace)
        {
            // Id and Success are not set here, so Success stays false until assigned.
            this.Date = date;
            this.Result = result;
            this.ResultDetail = resultDetail;
            // Goes through the ReserveId setter, so a null reserveId is stored as 0.
            this.ReserveId = reserveId;
            this.ReserveName = reserveName;
            this.ContentsListName = contentsListName;
            this.DeliverFiles = deliverFiles;
            this.DeliverPanelId = deliverPanelId;
            this.DeliverPanelName = deliverPanelName;
            this.DeliverIpAddress = deliverIpAddress;
            this.DeliverPlace = deliverPlace;
        }
    }
}
