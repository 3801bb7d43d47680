namespace com.telterex.service
{
using System;

	public interface ClientRequestHandler
	{
		byte[] sendClientRequest(byte[] binary);
		Object telterexClConnect(global::telterex.cl.ReqConnect req);

		Object telterexClRegister(global::telterex.cl.ReqRegister req);

		/// <summary>
		/// These object-typed methods leave request and response casting to each implementation.
		/// </summary>
		object login(object req);
		object connect(object req);
		object topologyV2(object req);
		object registration(object req);
		object reportUpdate(object req);
		object CommunityCache(object req);
		object test(object param);
	}
}
