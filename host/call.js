// The front end's part, no more: load a host-facing class through edge-js and call its methods.
// usage: node host/call.js <assemblyFile> <typeName>
//   then one call a line on standard input: <methodName> [value ...]
//   a whole number (up to 9 digits) arrives as int, true/false as bool, anything else as string; the result is printed.
// Mono's own native library (libmono-native, used by sockets) looks up runtime symbols globally,
// and edge-js loads the runtime locally: so this example runs itself again with the runtime preloaded.
if (!process.env.LD_PRELOAD) {
  const env = Object.assign({}, process.env, { LD_PRELOAD: 'libmonosgen-2.0.so.1' });
  const run = require('child_process').spawnSync(process.execPath, process.argv.slice(1), { stdio: 'inherit', env });
  process.exit(run.status);
}
const edge = require('edge-js');
const readline = require('readline');
const [assemblyFile, typeName] = process.argv.slice(2);
const rl = readline.createInterface({ input: process.stdin });
let queue = Promise.resolve();
rl.on('line', (line) => {
  const [methodName, ...words] = line.trim().split(/\s+/);
  if (!methodName) return;
  const values = words.map((w) => (/^-?\d{1,9}$/.test(w) ? parseInt(w, 10) : w === 'true' || w === 'false' ? w === 'true' : w));
  queue = queue.then(() => new Promise((done) => {
    const print = (error, result) => {
      console.log(methodName + ' -> ' + (error ? 'error: ' + error.message : JSON.stringify(result)));
      done();
    };
    try { edge.func({ assemblyFile, typeName, methodName })(values, print); } catch (error) { print(error); }
  }));
});
rl.on('close', () => queue.then(() => process.exit(0)));
