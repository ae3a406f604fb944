/*
 * Holds one folder as read from the storage API; pastaPai is excluded from JSON and is filled in
 * by Controle during navigation.
 */
using System;
using Newtonsoft.Json;

namespace EstruturaDocumentsOnvio
{
    public class DadosPasta
    {
        public Boolean hasFolders { get; set; }
        public String name { get; set; }
        public Guid id { get; set;  }
        public Guid parentId { get; set; }

        [JsonIgnore]
        public DadosPasta pastaPai { get; set; }
    }
}
