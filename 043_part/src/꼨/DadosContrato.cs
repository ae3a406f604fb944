using System;
using System.Collections.Generic;

namespace 꼨
{
    /// <summary>
    /// The data of a benefits contract (ConteudoContrato.꼮꽝) as BenefitContractRepository stores it: the contract columns, the active flag (꼮꽓), the value (꼮꽨), the benefits (꼮꽚) and the items with their reference (꼮꽅, 꼮꽧, 꼮꾁).
    /// Written from its readers; the callers never name the type, so the name is this file's. The wire names are not in the checkout.
    /// </summary>
    public class DadosContrato
    {
        public string 꼮꼡 { get; set; }

        public string 꼮꼯 { get; set; }

        public string 꼮꼿 { get; set; }

        public string 꼮꽔 { get; set; }

        public string 꼮꽉 { get; set; }

        public string 꼮꼷 { get; set; }

        public string 꼮꼼 { get; set; }

        public bool 꼮꽓 { get; set; }

        public string 꼮꼪 { get; set; }

        public decimal 꼮꽨 { get; set; }

        public List<꼨꽃> 꼮꽚 { get; set; }

        public string 꼮꽅 { get; set; }

        public string 꼮꽧 { get; set; }

        public List<꼨꽮> 꼮꾁 { get; set; }
    }
}
