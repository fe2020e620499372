/*
 * Entry point that hands all command-line arguments to Worker.modify.
 */
namespace SetLogger
{
    class Program
    {
        static void Main(string[] args)
        {
            Worker worker = new Worker(args);
            worker.modify(args);
        }
    }
}
