namespace Dominio.RotinasAutomaticas.Core.DomainModel.Enums;

/// <summary>
/// Categoria derivada de uma instância EC2 elegível para cleanup.
/// </summary>
public enum ECategoriaInstancia
{
    Mantida,

    MornaReusavel,

    Orfa,

    Ociosa,

    Desconectada,

    LivreSemExecucao,

    OciosaAposConclusao
}
