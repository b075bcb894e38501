/// <summary>
/// Callback types for connect results, disconnects, byte packet parsing, and scene updates keyed by
/// packet type.
/// </summary>
public delegate void DelegateConnect(bool connect);
public delegate void DelegateDisconnect();
public delegate bool DelegatePacketParser(int packetType, byte[] packet);
public delegate void DelegateUpdateScene(int packetType, object packet);
