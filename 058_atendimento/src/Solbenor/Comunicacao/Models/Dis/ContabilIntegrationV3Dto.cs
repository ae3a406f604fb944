/*
 * Same list of data entries as the V1 batch, adding a release date and an integer release version.
 */
using System;
using System.Collections.Generic;

namespace atendimento.Solbenor.Comunicacao.Models.Dis
{
    public class ContabilIntegrationV3Dto
    {
        public DateTime InformationDate { get; set; }
        public DateTime ReleaseDate { get; set; }
        public int ReleaseVersion { get; set; }
        public IList<ContabilIntegrationDataV1Dto> Data { get; set; }
    }
}
