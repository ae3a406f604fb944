using System;
using System.Collections.Generic;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class 꼨꼥
    {
        public ManifestoBeneficios 꼮꽺 { get; set; }
    }
}
