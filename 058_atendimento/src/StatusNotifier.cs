/*
 * Stores a ControlApp reference through SetState. Start and Stop are empty, and both private
 * checks return false.
 */
namespace atendimento
{
  class StatusNotifier
  {
    private atendimento.ControlApp _state;
    public void SetState(atendimento.ControlApp state)
    {
      _state = state;
    }

    public void Start()
    {

    }

    public void Stop()
    {

    }

    private bool ShowWarning()
    {
      return false;

    }

    private bool ConfirmDisable()
    {
      return false;

    }

  }
}
