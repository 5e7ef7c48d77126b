// Stand-in for the maker's ServicesExt library, which is not published: resolves through SignalR's GlobalHost.DependencyResolver.
using Microsoft.AspNet.SignalR;

namespace ServicesExt
{
	public static class InjectionHelper
	{
		public static T Resolve<T>()
		{
			return GlobalHost.DependencyResolver.Resolve<T>();
		}
	}
}
