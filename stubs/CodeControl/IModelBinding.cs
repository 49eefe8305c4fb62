// Part of the CodeControl replacement: lets Controller.Instantiate hand a model to any Controller<T>.
namespace CodeControl.Internal
{
    internal interface IModelBinding
    {
        void Initialize(Model model);
    }
}
