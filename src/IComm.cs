namespace PPLC_Designer
{
	/// <summary>
	/// Link to the controller: a COM port or an exchange server (ServerExch).
	/// </summary>
	public interface IComm
	{
		bool Opened { get; set; }
		byte[] Send(byte cmd, int Addr, int Len, byte[] data);
		void DisconnectProc();
		void Close();
		string GetErrMessage();
		void ShowConnection();
		CannalTypes.CannalType COMType { get; }
		int iCOM_Num { get; set; }
		int iNode { get; set; }
		void ConnectProc(bool ByServer, string hostname, string portname, int interfacetype,
			int comnumber, int node);
	}

	/// <summary>
	/// Channels to the controller, the same two as Options.CanalType.
	/// </summary>
	public class CannalTypes
	{
		public enum CannalType { COM_Port, FregatServer }
	}
}
