//按设计分辨率换算到设备坐标，与Cita_DeviceTools相同
public class DeviceTools : Cita_DeviceTools {
}
