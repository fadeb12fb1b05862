namespace Administration.helper
{
    public enum PrinterPort
    {
        COM,
        USB,
        NET
    }

    /// <summary>
    /// 下载状态，由 PrinterHandle.DownloadAction 发出
    /// </summary>
    public enum DownloadStatus
    {
        Start,
        Progress,
        Success,
        Cancel,
        FileIsNull,
        RestartPrinterFailed,
        SlaveResponseFailed,
        DataIsMissed,
        Exception
    }

    /// <summary>
    /// Status byte of a set-key reply; the error members lie outside the status bytes a printer
    /// sends.
    /// </summary>
    public enum SetKeyStatus
    {
        Success = 0x00,
        LengthError = 0xF1,
        KeyError = 0xF2,
        ValueError = 0xF3
    }

    public enum PrinterIOControlID
    {
        DALNERIX_IO_CONTROL_GET_USB_KERNELDRIVER_STATUS = 1,
        DALNERIX_IO_CONTROL_UNLOAD_USB_KERNELDRIVER = 2
    }
}
