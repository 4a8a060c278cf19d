namespace BrinoNex.ApiModels
{
    /// <summary>
    /// Move is first, so it is the default value.
    /// </summary>
    public enum TicketProcessingType
    {
        Move,           // ยิงเข้าสต๊อก แล้วให้ย้ายไปที่ dock ครั้งละ 1 รายการ
        LabelScan       // ยิงเข้าสต๊อก แล้ว ยิงฉลากเพื่อ confirm 
    }
}
