/*
 * Maps a JSON response whose Data key holds a list of ContaPagar, alongside the ResponseBase
 * fields.
 */
using DominioESocialService.DTO;
using Newtonsoft.Json;
using System.Collections.Generic;
namespace DominioESocialService
{
    public class ResponseComPaginacaoESocial : ResponseBase
    {
        [JsonProperty("Data")]
        public List<ContaPagar> Data { get; set; }
    }
}
