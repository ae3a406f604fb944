namespace BridaVik {
        // Classe que possui a responsabilidade de preencher as informações necessárias conforme o
        // padrão da Receita Federal.
        public static class DadosAssinatura {
                
                // DIGEST representa a responsável por identificar os tipos de assinaturas suportados.
                public const string DIGEST_PADRAO = "http://www.w3.org/2000/09/xmldsig#sha1";
                // SIGNATURE - Algorítmo para cálculo da assinatura
                public const string SIGNATURE_PADRAO = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
                // CANONICALIZATION - Transformação a se realizar no arquivo para assinar.
                // A assinatura do arquivo canônico das declarações é obtida após limpar o arquivo
                // de inconsistência com espaços. O caractere de quebra de linha (line break) é
                // substituído por espaço. Múltiplos espaços são substituídos por um único
                // espaço. Comentários e informações sobre o tipo de codificação do documento XML
                // são apagados.
                public const string CANONICALIZATION_PADRAO = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                
                /// <summary>
                /// Null until a caller assigns it; DIGEST_PADRAO is not applied automatically, so
                /// whoever signs must copy the constant in or supply another URI.
                /// </summary>
                public static string Digest {
                        get;
                        set;
                }
                
                public static string Signature {
                        get;
                        set;
                }
                
                public static string Canonicalization {
                        get;
                        set;
                }
                
                /// <summary>
                /// Defaults to false, and the *_PADRAO constants above name SHA-1 algorithms only.
                /// </summary>
                public static bool IsSHA256 {
                        get;
                        set;
                }
        }
}
