/*
 * Sends a versioned request to a remote endpoint and keeps the parsed reply as a RegistryDTO. The
 * constructor stores the method name, version, flags and client hash. fazerWebRequest then builds
 * a DataBaseQueryDTO from them, posts it through ReceivedDataHelper while two stopwatches time the
 * call, and caches the result in _registryDTO for getRegistryDTO. registryDispose clears that
 * cache.
 */
using System.Net;
using System.Reflection.Emit;
using System.Security.Cryptography;
using dranenex.DTO;

namespace paginaWebDranenex.XML.DTO {
	public class EmailChecker: RegistryBase {
		private int _paginaWebDranenex_IntExecutado;
		private bool _registry_readOnly;
		private bool _paginaWebDranenex_isBase;
		private string _hashClient;
		private Registry _registry;
		private RegistryStopWatch _stopWatch = new RegistryStopWatch();
		public EmailChecker(string metodo, string versao,int Executado,bool readOnly,bool isBase,string hashClient) {
			_paginaWebDranenex_metodo = metodo;
			_paginaWebDranenex_versao = versao;
			setIntExecutado(Executado);
			setRegistry_readOnly(readOnly);
			setPaginaWebDranenex_isBase(isBase);
			setHashClient(hashClient);
			_isActive = true;
			_userAgent = GetHelper.GetUserAgent();
			base.initialize();
			setRegistry(new Registry());
		}
		protected override Microsoft.Win32.RegistryKey openRegistry() {
			// OpenSubKey opens the key read-only and returns null if the application's key is
			// missing under the root.
			return RegistryRoot.GetRegistry().OpenSubKey(GetHelper.getApplicationName());
		}

		protected override RegistryDTO readRegistryDTO() {
			// Nothing is read from the registry here; _registryDTO is filled only by a web
			// request.
			return null;
		}

		public void registryDispose()
		{
			_registryDTO = null;
		}

		public override bool fazerWebRequest() {
			// Uses the encoding from GetHelper instead of the overload's iso-8859-1 default.
			return this.fazerWebRequest(null,GetHelper.getEncoding());
		}

		public bool fazerWebRequest(WebHeaderCollection wh = null,string encoding = "iso-8859-1") {
			_registryDTO = this.getDadosWebRequest(wh,encoding);
			// The shown implementation either returns a DTO or throws, so false arises only from
			// an override that returns null.
			return _registryDTO != null;
		}
		protected virtual RegistryDTO getDadosWebRequest(WebHeaderCollection wh = null,string encoding = "iso-8859-1") {
			try {
				DataBaseQueryDTO queryDTO = new DataBaseQueryDTO();
				((BaseQueryDTO)queryDTO).Id = _paginaWebDranenex_metodo;
				queryDTO.paginaWebDranenex_Versao = _paginaWebDranenex_versao;
				queryDTO.HashClient = getHashClient();
				// Both timers start just before the post and stop just after it, so the timed span
				// covers only the exchange and not the building of the query.
				getStopWatch().startStopWatch();
				RotinasApi.StartStopWatch();
				string result = ReceivedDataHelper.postReceivedCustomEncoding(queryDTO,_userAgent, getRegistry_readOnly(),wh,encoding);
				RotinasApi.StopStopWatch();
				getStopWatch().stopAndGraveStopWatch();
				return new RegistryDTO(result);
			}
			catch(RotinasUserAgentException e) {
				// On Unauthorized, stopAndGraveStopWatch and RotinasApi.StopStopWatch both run;
				// any other status only calls RotinasApi.stopStopWatchWithoutGrave. Every
				// exception, these included, is rethrown unchanged.
				if(e.getStatusCode() == HttpStatusCode.Unauthorized) {
					getStopWatch().stopAndGraveStopWatch();
					RotinasApi.StopStopWatch();
				}
				if(e.getStatusCode() != HttpStatusCode.Unauthorized) {
					RotinasApi.stopStopWatchWithoutGrave();
				}
				throw;
			}
			catch(RotinasUserAgentInvalidoException){ 
				throw;
			}
			catch(RotinasRequestException) {
				throw;
			}
			catch {
				RotinasApi.stopStopWatchWithoutGrave();
				throw;
			}
		}

		public RegistryDTO getRegistryDTO() {
			return _registryDTO;
		}

		public string getPaginaWebDranenex_metodo() {
			return _paginaWebDranenex_metodo;
		}

		public string getPaginaWebDranenex_versao() {
			return _paginaWebDranenex_versao;
		}

		public int getIntExecutado() {
			return _paginaWebDranenex_IntExecutado;
		}

		private void setIntExecutado(int value) {
			this._paginaWebDranenex_IntExecutado = value;
		}


		public bool getRegistry_readOnly() {
			return _registry_readOnly;
		}

		private void setRegistry_readOnly(bool value) {
			this._registry_readOnly = value;
		}
		public bool getPaginaWebDranenex_isBase() {
			return _paginaWebDranenex_isBase;
		}

		public void setPaginaWebDranenex_isBase(bool value) {
			this._paginaWebDranenex_isBase = value;
		}

		public string getHashClient() {
			return _hashClient;
		}

		public void setHashClient(string value) {
			this._hashClient = value;
		}

		public Registry getRegistry()
		{
			return this._registry;
		}

		public void setRegistry(Registry value)
		{
			this._registry = value;
		}

		public RegistryStopWatch getStopWatch()
		{
			return this._stopWatch;
		}

		private void setStopWatch(RegistryStopWatch value)
		{
			this._stopWatch = value;
		}
	}
}
